/*
 * Keeps two text fields showing the user's shield and resurrection counts. It refreshes them on
 * enable and whenever the user data's player-change event reports either key.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 부활석, 방패 갯수 Text UI의 표시
/// </summary>
public class ProtectItemCountUI : MonoBehaviour
{
    public Text shieldCountText;
    public Text resurrectionCountText;

    void OnEnable()
    {
        if (DataClass.Instance == null || DataClass.Instance.userData == null)
            return;

        // Subscribed here and removed in OnDisable, so a hidden panel gets no events; both methods
        // skip the work when the data singleton is not ready.
        DataClass.Instance.userData.OnPlayerChange.OnAction += OnPlayerChange;

        UpdateUI();
    }

    void OnDisable()
    {
        if (DataClass.Instance == null || DataClass.Instance.userData == null)
            return;

        DataClass.Instance.userData.OnPlayerChange.OnAction -= OnPlayerChange;
    }

    void OnPlayerChange(string key, int val)
    {
        if (key == "shield" || key == "resurrection")
            UpdateUI();
    }

    void UpdateUI()
    {
        shieldCountText.text = DataClass.Instance.userData.Shield.ToString();
        resurrectionCountText.text = DataClass.Instance.userData.Resurrection.ToString();
    }
}
