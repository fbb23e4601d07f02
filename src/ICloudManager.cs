using UnityEngine;
using System;

/// <summary>
/// Lazily created singleton. Replies from iOS arrive as messages to methods on this GameObject, so
/// its name must match what the native side targets.
/// </summary>
public class ICloudManager : MonoBehaviour
{
    private static ICloudManager _instance = null;

    public static ICloudManager GetInstance()
    {
        if (_instance == null)
        {
            // cloudmanager 게임오브젝트 생성 & 컴포넌트 붙임
            _instance = new GameObject("ICloudManager").AddComponent<ICloudManager >();
        }
        return _instance;
    }

    // initialize function
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void iCloudInit();

    // save data string
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void iCloudSaveData(string strMessage);

    // load data string
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void iCloudLadData();

    // ### useless.. ###
    // 키값에 쓸 글 set하기
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void setString(string key, string msg);

    // ### useless.. ###
    // 키값에 해당하는 글 반환하기
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void getString(string key);

    void Awake()
    {
    }

    // Use this for initialization
    public void InitCloud()
    {
        Debug.Log("InitCloud");
        if (!Application.isEditor)
        {
            iCloudInit();
        }
    }

    public void SaveCloud(string strMessage)
    {
        Debug.Log("UnityLog1");
        if (!Application.isEditor)
        {
            iCloudSaveData(strMessage);
        }
    }

    Action < bool > selectAction;

    /// <summary>
    /// The handler is kept until the reply reaches SetLog. A second call before then replaces it,
    /// and null is allowed.
    /// </summary>
    public void LoadCloud( System.Action<bool> handler = null )
    {
        Debug.Log("UnityLog1");
        selectAction = handler;
        if (!Application.isEditor)
        {
            iCloudLadData();
        }
    }

    // ### useless.. ###
    public void SetString(string key, string msg)
    {
        if (!Application.isEditor)
        {
            setString(key, msg);
        }
    }

    // ### useless.. ###
    public void GetString(string key)
    {
        if (!Application.isEditor)
        {
            getString(key);
        }
    }

    /***********************
	 * receive from iCloud
	 * ***********************/
    // cloudmanager object로 점프 set(SetLog, Console_Menu_Dragon) 해놨음
    public void SetLog(string _strLog)
    {
        Debug.Log("Set UnityLog : " + _strLog);

        // A null or empty reply counts as failure. Otherwise the data is loaded and then saved
        // before the handler runs, so the handler sees the stored state.
        bool suc = false;

        if (string.IsNullOrEmpty(_strLog))
        {
            // failed
        }
        else
        {
            // success
            suc = true;

            // Conf_SaveData::LoadConf 호출함
            SaveDataManager.Instance.LoadConf(_strLog);

            // Conf_SaveData::SaveUserData 호출함
            SaveDataManager.Instance.SaveUserData();
        }

        // selectAction is never cleared, so any later reply calls the same handler again.
        if (selectAction != null)
        {
            // 연결GameObject에서 액션처리할 callback
            // EnterId::LoadDataDelegate
            selectAction(suc);
        }
    }

    /* IOS*/
    // iOS에서 반환값 이 함수로 들어옴 (Unity GameObject에서) C/C++가 Unity의 스크립팅 메소드를 호출하는 방법
    public void GetStringIOS(string _msg)
    {
        Debug.Log("Set UnityLog : " + _msg);
    }
}
