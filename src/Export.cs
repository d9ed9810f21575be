using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Export : MonoBehaviour {

    public GameManager gm;
    public RenderTexture RenderText;
    public Camera RenderCamera;
    public RawImage rawImage;
    public InputField txtField;
    private string json = string.Empty;
    public bool isInEditor = true;

    void Start () {

    }

    /// <summary>
    /// With true, renders the level's thumbnail and shows the current level as JSON, ready for
    /// SaveToCloud; with false, closes the dialog.
    /// </summary>
    public void OpenJsonPanel(bool yn)
    {
        if (yn)
        {
            RenderCamera.targetTexture = RenderText;
            RenderCamera.Render();
            rawImage.texture = RenderText;
            Levels.Info level = GameManager.CurrentLevelJson;
            level.LevelImage = RenderToText(RenderText);
            json = JsonUtility.ToJson(level);
            txtField.text = json;
        }
        else
        {
            gm.HideDialog();
        }
    }

    /// <summary>
    /// Upload starts only for non-empty json, which OpenJsonPanel(true) sets.
    /// </summary>
    public void SaveToCloud()
    {
        Debug.Log("Export String Lenght: " + json.Length);
        if (json.Length > 0) StartCoroutine(Upload(json));
    }

    /// <summary>
    /// Reads the render texture back through RenderTexture.active and returns it as JPEG Base64;
    /// active is reset to null afterwards so later rendering is not redirected.
    /// </summary>
    private string RenderToText(RenderTexture ren)
    {
        Texture2D tex = new Texture2D(ren.width, ren.height);
        RenderTexture.active = ren;
        tex.ReadPixels(new Rect(0, 0, ren.width, ren.height), 0, 0);
        tex.Apply();
        RenderTexture.active = null;
        return Convert.ToBase64String(tex.EncodeToJPG());
    }

    private IEnumerator Upload(string json)
    {
        yield return UploadPNG(json);
    }

    /// <summary>
    /// Posts json as the form field "jsonData"; a failure is only logged.
    /// </summary>
    IEnumerator UploadPNG(string json)
    {
        WWWForm form = new WWWForm();
        form.AddField("jsonData", json);
        WWW w = new WWW("http://api.example/ML/api.php?funkcja=dodaj", form);      
        yield return w;
        if (w.error != null)
        {
            Debug.Log(w.error);      
        }
        w.Dispose();

    }
}
