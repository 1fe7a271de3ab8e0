/*
 * A full-screen overlay that shows a dimmed rounded 150×150 box with two single-line white labels
 * and a large spinner, all placed around the centre of the frame given to the constructor. ShowHUD
 * attaches either a supplied instance or a new one sized to the host view's bounds, then starts
 * the spinner. Hide stops the spinner, raises DidHide and detaches the overlay. Layout is worked
 * out once in the constructor, so resizing the overlay later does not re-centre its content.
 */
using System;
using System.Drawing;
using UIKit;

namespace VelriDor
{
    public class MTMBProgressHUD : UIView
    {
        /// <summary>
        /// Fixed 150×150 translucent box behind the labels and spinner; its centre is set by
        /// CenterInView.
        /// </summary>
        readonly UIView backgroundView;
        readonly UILabel topLabel;
        readonly UILabel bottomLabel;
        readonly UIActivityIndicatorView activityIndicator;

        /// <summary>
        /// Reading back never yields null: an unset label gives "".
        /// </summary>
        public string LabelText
        {
            get
            {
                if (topLabel.Text != null)
                {
                    return topLabel.Text;
                }
                return "";
            }
            set => topLabel.Text = value;
        }

        /// <summary>
        /// Same null-to-"" rule as LabelText, for the smaller second line.
        /// </summary>
        public string DetailsLabelText
        {
            get
            {
                if (bottomLabel.Text != null)
                {
                    return bottomLabel.Text;
                }
                return "";
            }
            set => bottomLabel.Text = value;
        }

        public MTMBProgressHUD(CoreGraphics.CGRect frame)
            : base(frame)
        {
            backgroundView = new UIView(new CoreGraphics.CGRect(0, 0, 150, 150))
            {
                BackgroundColor = UIColor.Black.ColorWithAlpha(0.7f),
                Layer =
				{
					CornerRadius = 10,
					MasksToBounds = true
				}
            };
            topLabel = AppHelper.getLabel(UIFont.SystemFontOfSize(15, UIFontWeight.Bold), "", UITextAlignment.Center, UIColor.White, 1);
            bottomLabel = AppHelper.getLabel(UIFont.SystemFontOfSize(13, UIFontWeight.Semibold), "", UITextAlignment.Center, UIColor.White, 1);
            activityIndicator = new UIActivityIndicatorView(UIActivityIndicatorViewStyle.WhiteLarge)
            {
                ActivityIndicatorViewStyle = UIActivityIndicatorViewStyle.Large,
                Color = UIColor.Gray,
                HidesWhenStopped = true
            };

            AddSubview(backgroundView);
            AddSubview(topLabel);
            AddSubview(bottomLabel);
            AddSubview(activityIndicator);

            // Runs only here and is not repeated in a layout pass, so the content stays centred on
            // the construction frame.
            CenterInView(frame);
        }

        /// <summary>
        /// Example: frame 320×480 gives centre (160,240); box spans y 165–315; top label at
        /// (100,200) and bottom label at (100,220), each 120×20; spinner at (135,250), 50×50.
        /// </summary>
        void CenterInView(CoreGraphics.CGRect frame)
        {
            CoreGraphics.CGPoint center = new CoreGraphics.CGPoint(frame.Width / 2, (frame.Height / 2));
            backgroundView.Center = center;

            CoreGraphics.CGSize labelSize = new CoreGraphics.CGSize(120, 20);

            topLabel.Frame = new CoreGraphics.CGRect((center.X - labelSize.Width / 2), (center.Y - 40), labelSize.Width, labelSize.Height);
            bottomLabel.Frame = new CoreGraphics.CGRect((center.X - labelSize.Width / 2), (center.Y - 20), labelSize.Width, labelSize.Height);

            CoreGraphics.CGSize indSize = new CoreGraphics.CGSize(50, 50);
            activityIndicator.Frame = new CoreGraphics.CGRect((center.X - indSize.Width / 2), (center.Y + 10), indSize.Width, indSize.Height);
        }

        /// <summary>
        /// Order matters: the spinner stops and DidHide handlers run while the overlay is still in
        /// its superview, and only then is it removed.
        /// </summary>
        public void Hide(bool animated)
        {
            activityIndicator.StopAnimating();
            DidHide?.Invoke(this, EventArgs.Empty);
            RemoveFromSuperview();
        }

        /// <summary>
        /// A supplied hud keeps its own frame and layout; only a newly created one takes
        /// view.Bounds. Adding it as a subview moves it out of any previous superview, and the
        /// spinner is restarted each time.
        /// </summary>
        public static MTMBProgressHUD ShowHUD(UIView view, bool animated, MTMBProgressHUD myhud=null)
        {
            MTMBProgressHUD hud;
            if (myhud != null) {
                hud = myhud;
            } else {
                hud = new MTMBProgressHUD(view.Bounds);
            }
            view.AddSubview(hud);
            hud.activityIndicator.StartAnimating();
            return hud;
        }

        /// <summary>
        /// Raised only from Hide, before the overlay leaves its superview.
        /// </summary>
        public event EventHandler DidHide;
    }

}
