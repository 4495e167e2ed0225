/*
 * Loads event text line by line. It shows the first line when the component starts and the next on
 * each mouse-button press, and hands the subclass null once the lines run out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベントのメッセージをResourcesから読み、タップ毎に次へ進める
/// </summary>
public abstract class EventController : MonoBehaviour
{
    public Text MessageText;

    protected string ResourcePath;

    protected string[] Messages;

    private int index;

    void Start()
    {
        OnStarted();
    }

    protected virtual void OnStarted()
    {
        if (Messages == null)
        {
            // For example, ResourcePath "Talk" gives "Talk/<hamlet id>/<event id>". Splitting on
            // CR and LF with empty entries removed drops blank lines.
            var path = ResourcePath + "/" + StageSaveData.CurrentHamlet.Id + "/" + StageSaveData.Instance.EventId;
            Messages = Resources.Load<TextAsset>(path).text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }
        NextTalk();
    }

    protected virtual void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            NextTalk();
        }
    }

    private void NextTalk()
    {
        // After the last line, index stays at Length, so every later press passes null again.
        UpdateTalk(index < Messages.Length ? Messages[index++] : null);
    }

    /// <summary>
    /// メッセージの表示。メッセージが尽きたらnull
    /// </summary>
    protected abstract void UpdateTalk(string message);
}
