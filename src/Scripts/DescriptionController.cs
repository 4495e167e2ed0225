using UnityEngine;
using UnityEngine.UI;

public class DescriptionController : EventController
{
    public Image BackImage;
    public Image BackImageDiff;

    protected override void OnStarted()
    {
        this.ResourcePath = "Description";
        base.OnStarted();
    }

    Description prevTalk;

    protected override void Update()
    {
        base.Update();
    }

    protected override void UpdateTalk(string message)
    {
        if (string.IsNullOrEmpty(message))
        {
            LoadController.MoveToNext();
            return;
        }

        var talk = new Description(message);

        if (prevTalk == null || prevTalk.BackImageName != talk.BackImageName)
        {
            var backImagePath = ResourcePath + "/BackImages/" + talk.BackImageName;
            var backImage = Resources.Load<Sprite>(backImagePath);
            BackImage.sprite = backImage;

            if (string.IsNullOrEmpty(talk.BackImageDiffName))
            {
                this.BackImageDiff.enabled = false;
            }
            else
            {
                this.BackImageDiff.enabled = true;
                var backImageDiffPath = ResourcePath + "/BackImages/" + talk.BackImageDiffName;
                var backImageDiff = Resources.Load<Sprite>(backImageDiffPath);
                BackImageDiff.sprite = backImageDiff;
            }
        }
        else if (prevTalk.BackImageDiffName != talk.BackImageDiffName)
        {
            if (string.IsNullOrEmpty(talk.BackImageDiffName))
            {
                this.BackImageDiff.enabled = false;
            }
            else
            {
                this.BackImageDiff.enabled = true;
                var backImageDiffPath = ResourcePath + "/BackImages/" + talk.BackImageDiffName;
                var backImageDiff = Resources.Load<Sprite>(backImageDiffPath);
                BackImageDiff.sprite = backImageDiff;
            }
        }

        MessageText.text = talk.Message;
        prevTalk = talk;
    }
}
