/*
 * Shows a sprite at its native size beside a message, and keeps an optional sound name that
 * PopSound plays only when it is non-empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImgMsgText : MonoBehaviour
{
    public Image img;
    public Text msgText;

    string popSound;

    public void PopSound()
    {
        if(!string.IsNullOrEmpty(popSound))
            DCUtility.soundPopAtOrigin(popSound, false);
    }

    public void Init(Sprite spr, string msg, string soundName = "")
    {
        img.sprite = spr;
        img.SetNativeSize();
        msgText.text = msg;

        popSound = soundName;
    }
}
