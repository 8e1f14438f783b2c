/*
 * Static utilities shared by the game: time formatting, stick dead-zone snapping, file helpers,
 * the XOR transform that the save and settings files pass through, scene loading and an on-screen
 * test.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System.Text;

public static class Helper
{
    public static string ConvertTimeToString(float time)
    {
        // Splits seconds into whole hours, minutes and seconds and drops the fraction: 3725.9
        // gives 1 h, the remaining 125.9 gives 2 min, then 5 s, printed as 01:02:05. Values of 100
        // hours or more print three hour digits.
        int hours = (int)(time / (60f * 60));
        time -= hours * (60 * 60);
        int minutes = (int)(time / (60f));
        time -= minutes * (60);
        int seconds = (int)(time);

        string strHours = hours.ToString();
        if (strHours.Length == 1)
            strHours = "0" + strHours;
        string strMinutes = minutes.ToString();
        if (strMinutes.Length == 1)
            strMinutes = "0" + strMinutes;
        string strSeconds = seconds.ToString();
        if (strSeconds.Length == 1)
            strSeconds = "0" + strSeconds;

        return strHours + ":" + strMinutes + ":" + strSeconds;
    }

    public static void DeadZoneCheck(ref float value, float deadzone)
    {
        // Snaps the axis to -1, 0 or 1: with a dead zone of 0.2, 0.5 becomes 1 and -0.1 becomes 0,
        // and a value equal to the dead zone also becomes 0.
        if (Mathf.Abs(value) > deadzone)
            value = Mathf.Sign(value);
        else
            value = 0;
    }

    public static void DeleteFile (string path)
    {
        if (FileExists(path))
        {
            File.Delete(path);
        }
    }

    public static bool FileExists(string path)
    {
        return  File.Exists(path);
    }

    public static string GetFileContents(string path)
    {
        string fileContents = "";
        // Any read failure is logged, and an empty string is returned instead of an exception.
        try
        {
            fileContents = File.ReadAllText(path);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
        return fileContents;
    }

    public static void LoadScene(int num)
    {
        SceneManager.LoadScene(num);
    }
    public static string EncryptDecrypt(string textToEncrypt)
    {
        StringBuilder inSb = new StringBuilder(textToEncrypt);
        StringBuilder outSb = new StringBuilder(textToEncrypt.Length);
        // XORs even-indexed characters with one key and odd-indexed ones with the other. XOR
        // undoes itself, so the same call both encodes and decodes as long as both sides use the
        // same keys.
        for (int i = 0; i < textToEncrypt.Length; i++)
        {
            char c = inSb[i];
            if (i % 2 == 0)
                c = (char)(c ^ Constants.ENCRYPT_KEY_1);
            else
                c = (char)(c ^ Constants.ENCRYPT_KEY_2);
            outSb.Append(c);
        }
        return outSb.ToString();
    }

    public static bool PositionOnScreen(Camera camera, Vector3 position)
    {
        Vector3 viewpoint = camera.WorldToViewportPoint(position);
        // The bounds are strict, so a point exactly on a view edge counts as off screen.
        return (viewpoint.x > 0 && viewpoint.x < 1 && viewpoint.y > 0 && viewpoint.y < 1);
    }
}
