/*
 * Shows a description sequence line by line on top of the EventController flow. Each line has a
 * message, a background image, and an optional overlay image, loaded from Resources under the
 * Description path. Each line is parsed into a Description and compared with the previous one, so
 * sprites are reloaded only when the background or overlay name changes. An empty line ends the
 * sequence by calling LoadController.MoveToNext.
 */
using UnityEngine;
using UnityEngine.UI;

public class DescriptionController : EventController
{
    public Image BackImage;
    public Image BackImageDiff;

    protected override void OnStarted()
    {
        // Set before base.OnStarted, so the path is already in place during base start-up. It is
        // also the root of the BackImages folder used below.
        this.ResourcePath = "Description";
        base.OnStarted();
    }

    Description prevDescription;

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

        var description = new Description(message);

        // A new background reloads both layers. With the same background, only a changed overlay
        // name triggers a reload.
        if (prevDescription == null || prevDescription.BackImageName != description.BackImageName)
        {
            var backImagePath = ResourcePath + "/BackImages/" + description.BackImageName;
            var backImage = Resources.Load<Sprite>(backImagePath);
            BackImage.sprite = backImage;

            // An empty overlay name hides the overlay Image instead of loading a sprite.
            if (string.IsNullOrEmpty(description.BackImageDiffName))
            {
                this.BackImageDiff.enabled = false;
            }
            else
            {
                this.BackImageDiff.enabled = true;
                var backImageDiffPath = ResourcePath + "/BackImages/" + description.BackImageDiffName;
                var backImageDiff = Resources.Load<Sprite>(backImageDiffPath);
                BackImageDiff.sprite = backImageDiff;
            }
        }
        else if (prevDescription.BackImageDiffName != description.BackImageDiffName)
        {
            if (string.IsNullOrEmpty(description.BackImageDiffName))
            {
                this.BackImageDiff.enabled = false;
            }
            else
            {
                this.BackImageDiff.enabled = true;
                var backImageDiffPath = ResourcePath + "/BackImages/" + description.BackImageDiffName;
                var backImageDiff = Resources.Load<Sprite>(backImageDiffPath);
                BackImageDiff.sprite = backImageDiff;
            }
        }

        MessageText.text = description.Message;
        // Kept so the next line can be compared with this one. An empty line returns earlier and
        // leaves it unchanged.
        prevDescription = description;
    }
}
