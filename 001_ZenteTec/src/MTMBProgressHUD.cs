/*
 * A blocking loading overlay made of a 70% black rounded square, two one-line white labels and a
 * spinner, all placed around the centre of the frame it is built with. ShowHUD sizes the overlay
 * to a host view's bounds, adds it and starts the spinner. Hide stops the spinner, raises DidHide
 * and detaches the overlay, so each overlay is shown once and then dropped.
 */
using System;
using UIKit;
using Foundation;
using CoreGraphics;

namespace ZenteTec
{
    public class MTMBProgressHUD : UIView
    {
        readonly UIView backgroundView;
        readonly UILabel topLabel;
        readonly UILabel bottomLabel;
        readonly UIActivityIndicatorView activityIndicator;

        public string LabelText {
            // Returns an empty string rather than null when no text has been set.
            get { if(topLabel.Text!=null){ return topLabel.Text; }else{ return ""; }}
            set { topLabel.Text = value; }
        }
        public string DetailsLabelText {
            get { if (bottomLabel.Text != null) { return bottomLabel.Text; } else { return ""; } }
            set { bottomLabel.Text = value; }
        }
        public event EventHandler DidHide;

        public MTMBProgressHUD(CGRect frame) : base(frame)
        {

            // This 150-point square is only sized here; CenterInView moves it to the centre
            // afterwards.
            backgroundView = new UIView (new CGRect (0, 0, 150, 150))
            {
                BackgroundColor = UIColor.Black.ColorWithAlpha (0.7f),
                Layer = { CornerRadius = 10, MasksToBounds = true }
            };
            topLabel = AppHelper.getLabel(UIFont.SystemFontOfSize(15,UIFontWeight.Bold), "", UITextAlignment.Center, UIColor.White, 1);
            bottomLabel = AppHelper.getLabel(UIFont.SystemFontOfSize(13, UIFontWeight.Semibold), "", UITextAlignment.Center, UIColor.White, 1); 

            activityIndicator = new UIActivityIndicatorView (UIActivityIndicatorViewStyle.WhiteLarge);
            // The WhiteLarge style passed to the constructor is replaced by Large, and the colour
            // is set to gray.
            activityIndicator.ActivityIndicatorViewStyle = UIActivityIndicatorViewStyle.Large;
            activityIndicator.Color = UIColor.Gray;
            activityIndicator.HidesWhenStopped = true;

            AddSubview (backgroundView);
            AddSubview (topLabel);
            AddSubview (bottomLabel);
            AddSubview (activityIndicator);
            // Layout is computed once, from the frame given to the constructor.
            CenterInView (frame);
        }

        void CenterInView(CGRect frame)
        {
            var point = new CGPoint (frame.Width / 2, frame.Height / 2);

            backgroundView.Center = point;

            CGSize size = new CGSize (120, 20);
            // Both labels are 120x20 and centred horizontally, stacked 40 and 20 points above
            // centre, and the spinner sits 10 points below it; with a 320x568 frame the centre is
            // (160,284), so the labels start at (100,244) and (100,264) and the spinner at
            // (135,294).
            topLabel.Frame = new CGRect (point.X - size.Width / 2, point.Y - 40, size.Width, size.Height);
            bottomLabel.Frame = new CGRect (point.X - size.Width / 2, point.Y - 20, size.Width, size.Height);

            size = new CGSize (50, 50);
            activityIndicator.Frame = new CGRect (point.X - size.Width / 2, point.Y + 10, size.Width, size.Height);
        }

        public void Hide(bool animated)
        {
            activityIndicator.StopAnimating();
            // DidHide is raised before removal, so handlers still see the overlay in its
            // superview.
            DidHide?.Invoke (this, EventArgs.Empty);
            RemoveFromSuperview ();
        }

        public static MTMBProgressHUD ShowHUD(UIView view, bool animated)
        {
            // Bounds are in the host's own coordinates, so the overlay covers the whole host view.
            var hud = new MTMBProgressHUD (view.Bounds);
            view.AddSubview (hud);
            hud.activityIndicator.StartAnimating ();
            return hud;
        }
    }
}
