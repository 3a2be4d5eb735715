/// <summary>
/// Status bar control. The method bodies here are empty, so Show, BarStyle and BarAnim have no
/// effect.
/// </summary>
public class WQStatusBarManager {
	
	/// <summary>
	/// 显示或者隐藏Statusbar
	/// </summary>
	/// <param name="isShow">true or false</param>
	public static void Show(bool isShow) {
	}
	
	/// <summary>
	/// 改变statusbar的样式
	/// </summary>
	/// <param name="style">0Default 1LightContent</param>
	public static void BarStyle(int style) {
	}

	
	
	/// <summary>
	/// 改变statusbar的动画效果
	/// </summary>
	/// <param name="anim">0None 1Fade 2Slide</param>
	public static void BarAnim(int anim) {
	}

}
