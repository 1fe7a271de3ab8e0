// Stand-in for Apple's UIKit (iOS): the scene types a scene delegate names; the stand-in runs one window without scenes.
using System;
using Foundation;

namespace UIKit
{
	public partial class UIScene : UIResponder
	{
	}

	public partial class UISceneSession : NSObject
	{
	}

	public partial class UISceneConnectionOptions : NSObject
	{
	}

	public interface IUIWindowSceneDelegate
	{
	}
}
