/// <summary>
/// Holds the message name shared by the senders and listeners of theme-switch notifications.
/// </summary>
public class WQNotification
{
	public static string WQThemeSwitchNotification = "WQThemeSwitchNotification";
}
