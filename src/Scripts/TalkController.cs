/*
 * Shows a talk event. It reads lines from the Talk resources, or once from CustomMessages, parses
 * each into speaker, character images, background and message, and moves on through LoadController
 * when the lines are used up.
 */
using UnityEngine;
using UnityEngine.UI;

public class TalkController : EventController
{
    /// <summary>
    /// 次の会話でイベントのファイルの代わりに一度だけ使うメッセージ
    /// </summary>
    public static string[] CustomMessages;

    public Text SpeakerText;
    public Image CharacterImage;
    public Image CharacterImageDiff;
    public Image BackgroundImage;

    protected override void OnStarted()
    {
        this.ResourcePath = "Talk";
        if (CustomMessages != null)
        {
            Messages = CustomMessages;
            // Cleared so that the next talk scene reads its file again.
            CustomMessages = null;
        }
        base.OnStarted();
    }

    protected override void UpdateTalk(string message)
    {
        if (string.IsNullOrEmpty(message))
        {
            LoadController.MoveToNext();
            return;
        }

        var talk = new Talk(message);
        SpeakerText.text = talk.Speaker;
        CharacterImage.sprite = LoadImage(talk.ImageName);
        CharacterImageDiff.sprite = LoadImage(talk.DiffImageName);
        // A line with no background name keeps the previous background.
        if (!string.IsNullOrEmpty(talk.BackgroundImageName))
        {
            BackgroundImage.sprite = LoadImage(talk.BackgroundImageName);
        }
        MessageText.text = talk.Message;
    }

    private Sprite LoadImage(string name)
    {
        // An empty name clears the image; otherwise the sprite is loaded from "Talk/Images/" plus
        // the name.
        return string.IsNullOrEmpty(name) ? null : Resources.Load<Sprite>(ResourcePath + "/Images/" + name);
    }
}
