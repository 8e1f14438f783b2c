/*
 * A menu option holding a boolean that flips each time it is selected, swapping between the
 * enabled and disabled sprites and raising valueChangeEvent with the new value. Select returns
 * false, so the menu keeps control.
 */
using UnityEngine;

public class Checkbox : MenuSelectable
{
    [SerializeField]
    private BoolEvent valueChangeEvent;
    [SerializeField]
    private SpriteRenderer checkboxRenderer;

    //switch between values of the checkbox
    private bool value = true;

    [SerializeField]
    private Sprite disabledSprite;
    [SerializeField]
    private Sprite enabledSprite;

    public SettingsProperty defaultValue;

    //assign default value
    public void Start()
    {
        if (defaultValue != SettingsProperty.None)
        {
            // The cast needs the stored property to be a bool. SetValue raises valueChangeEvent
            // here even when the value does not change.
            SetValue((bool)Settings.instance.GetProperty(defaultValue));
        }
    }

    //set the value of the checkbox
    public void SetValue(bool newVal)
    {
        value = newVal;

        if (value)
        {
            checkboxRenderer.sprite = enabledSprite;
        }
        else
        {
            checkboxRenderer.sprite = disabledSprite;
        }

        valueChangeEvent.Invoke(value);
    }

    //toggle checkbox
    public override bool Select(Menu menu)
    {
        myMenu = menu;
        selectionEvent.Invoke();
        SetValue(!value);

        return false;
    }
}
