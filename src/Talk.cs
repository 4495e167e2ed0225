/*
 * One line of dialogue, parsed from a comma-separated record of speaker, image name, diff image
 * name and message, with an optional background image name as a fifth field.
 */
using System;

public class Talk
{
    /// <summary>
    /// CSVから作る
    /// </summary>
    public Talk(string message)
    {
        // Splits on every comma, so a comma inside the message adds fields and changes which
        // branch applies.
        string[] array = message.Split(',');
        if (array.Length == 4)
        {
            Speaker = array[0];
            ImageName = array[1];
            DiffImageName = array[2];
            Message = array[3];
        }
        else if (array.Length == 5)
        {
            Speaker = array[0];
            ImageName = array[1];
            DiffImageName = array[2];
            Message = array[3];
            BackgroundImageName = array[4];
        }
        else
        {
            // Any count other than four or five throws; with four fields, BackgroundImageName
            // stays null.
            throw new ArgumentException(message + " doesn't have three or four elements");
        }
    }

    public string Speaker { get; set; }
    public string Message { get; set; }
    public string ImageName { get; set; }
    public string DiffImageName { get; set; }
    public string BackgroundImageName { get; set; }

}
