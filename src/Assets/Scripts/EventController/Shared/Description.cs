/*
 * Turns one comma-separated line into a message, a background image name and an optional diff
 * image name, assigned in split order.
 */
using System;

/// <summary>
/// メッセージと、背景と、差分画像でワンセットとなっているデータ。
/// "メッセージ,背景画像,差分画像" の形式で記述する（差分画像は省略可）
/// </summary>
public class Description
{
    public Description(string message)
    {
        var splitedLine = message.Split(',');
        // Two fields leave BackImageDiffName null, and any other count throws, so a message with
        // its own comma fails; "Hello,bg1" gives Message "Hello" and BackImageName "bg1".
        if (splitedLine.Length == 2)
        {
            this.Message = splitedLine[0];
            this.BackImageName = splitedLine[1];
        }
        else if (splitedLine.Length == 3)
        {
            this.Message = splitedLine[0];
            this.BackImageName = splitedLine[1];
            this.BackImageDiffName = splitedLine[2];
        }
        else
        {
            throw new ArgumentException(message + " doesn't have three elements");
        }
    }

    public string Message { get; set; }

    public string BackImageName { get; set; }

    public string BackImageDiffName { get; set; }
}
