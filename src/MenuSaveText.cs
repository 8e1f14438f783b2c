/*
 * Shows a label made of baseText followed by one save-file value, refreshed every frame from
 * Settings.
 */
using UnityEngine;
using TMPro;

public class MenuSaveText : MonoBehaviour
{
    [SerializeField]
    protected SaveProperty saveProperty;
    [SerializeField]
    protected string baseText;
    [SerializeField]
    protected TextMeshProUGUI textBox;

    // Update is called once per frame
    public void Update()
    {
        object propValue = Settings.instance.GetProperty(saveProperty);
        switch (saveProperty)
        {
            // Play time is shown as hh:mm:ss. Other properties are appended in their default
            // string form, and a null value leaves only baseText.
            case SaveProperty.gameTime:
                propValue = Helper.ConvertTimeToString((float)propValue);
                break;
        }

        textBox.text = baseText;
        if (propValue != null)
            textBox.text += propValue;
    }
}
