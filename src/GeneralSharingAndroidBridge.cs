using UnityEngine;

#if UNITY_ANDROID
public class GeneralSharingAndroidBridge : MonoBehaviour
{
}
#endif
