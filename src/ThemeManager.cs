/*
 * Holds the light or dark theme. Setting IsDark sets the status bar style, stores the choice in
 * PlayerPrefs and broadcasts it to listeners.
 */
using UnityEngine;

public class ThemeManager : MonoBehaviour
{


    public static ThemeManager instance;
    public bool isDark = true;

    void Awake(){
        instance=this;
    }
    public bool IsDark
    {
        get{
            return isDark;
        }
       set{
        isDark=value;
        if(isDark){
           WQStatusBarManager.BarStyle(1);
        }else{
           WQStatusBarManager.BarStyle(0);
        }
        PlayerPrefs.SetInt("ThemeDark", isDark? 1:0);
        updateTheme();
       }
    }
    //主题改变
    public void OnThemeSwitch()
    {
        // Listeners receive the new value twice per toggle: once from the setter and once from
        // this broadcast.
        IsDark=!IsDark;
        WQMessenger.Broadcast<bool>(WQNotification.WQThemeSwitchNotification,isDark);

    }

    public void Start(){
        // A missing key defaults to 1, so the first launch is dark.
        IsDark=PlayerPrefs.GetInt("ThemeDark",1)==1;
    }

    private void updateTheme(){

        WQMessenger.Broadcast(WQNotification.WQThemeSwitchNotification,isDark);

    }
}
