/*
 * Waits a set number of seconds, counted in scaled game time or in real time, then passes its
 * sprite, message and sound to ToasterMessage and releases its own game object through
 * GameObjectProvider. Init stores the values and starts the clock. OnEnable restarts the clock, so
 * a reused object counts from the moment it is enabled again.
 */
using UnityEngine;

public class ImgMsgTextDelayed : MonoBehaviour
{
    public float destroyTime;
    public Sprite spr;
    public string msg;
    public string sound;

    private float startTime;
    private bool isCompleted;
    private bool isRealTime;

    public void Quit()
    {
        GameObjectProvider.Instance.KillObject(gameObject);
    }

    public void Init(float _destroyTime, Sprite _spr, string _msg, string _sound, bool _isRealTime = false)
    {
        destroyTime = _destroyTime;
        spr = _spr;
        msg = _msg;
        sound = _sound;

        isRealTime = _isRealTime;

        isCompleted = false;

        if(isRealTime) startTime = Time.realtimeSinceStartup;
        else startTime = Time.time;
    }

    void OnEnable()
    {
        isCompleted = false;
        if (isRealTime) startTime = Time.realtimeSinceStartup;
        else startTime = Time.time;
    }

    void Update()
    {
        if (isCompleted)
            return;

        // Real time keeps advancing while Time.timeScale is 0, so with isRealTime set the message
        // still appears during a pause.
        if ((isRealTime && Time.realtimeSinceStartup - startTime > destroyTime) ||
            (!isRealTime && Time.time - startTime > destroyTime))
        {
            // Set before the hand-off so any later frame returns early and the message is sent
            // once.
            isCompleted = true;
            ToasterMessage.Instance.SetImageMessage(spr, msg, sound);
            Quit();
        }
    }
}
