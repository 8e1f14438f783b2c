/*
 * A menu slider that, while selected, reads the horizontal or vertical input axis each frame. It
 * steps its value by f_sliderIncrement in the direction of the input, clamps it to the min–max
 * range and places the knob along the line between two local positions. Each change raises the
 * menu movement event and valueChangeEvent. Pressing Jump hands control back to the menu.
 */
using UnityEngine;

public class Slider : MenuSelectable
{
    [SerializeField]
    private FloatEvent valueChangeEvent;
    [SerializeField]
    private Sprite knobSprite;
    [SerializeField]
    private Sprite selectedKnobSprite;

    [SerializeField]
    private float f_sliderMin;
    [SerializeField]
    private float f_sliderMax = 1f;
    [SerializeField]
    private float f_sliderIncrement = 0.1f;
    private float f_sliderValue = 1f;

    public SpriteRenderer knobRenderer;
    [SerializeField]
    private Vector2 v_minKnobPosition;
    [SerializeField]
    private Vector2 v_maxKnobPosition;

    [SerializeField]
    private SliderType e_sliderType;

    public SettingsProperty defaultValue;

    public enum SliderType { Horizontal, Vertical };

    private float f_sliderCooldown = 0f;
    

    //assign default value
    public void Start()
    {
        if (defaultValue != SettingsProperty.None)
        {
            // The cast needs the stored property to be a float. This also raises both events once
            // at start.
            MoveSlider((float)Settings.instance.GetProperty(defaultValue));
        }
    }

    //allow moving of the slider
    public void Update()
    {
        if (selected)
        {
            float value = 0;

            switch (e_sliderType)
            {
                case SliderType.Horizontal:
                    value = Input.GetAxisRaw("Horizontal");
                    Helper.DeadZoneCheck(ref value, Settings.instance.v_controllerDeadZones.x);
                    break;
                case SliderType.Vertical:
                    value = Input.GetAxisRaw("Vertical");
                    Helper.DeadZoneCheck(ref value, Settings.instance.v_controllerDeadZones.y);
                    break;
            }

            // Limits how fast the value steps while the stick is held. After each change, 0.2 s of
            // unscaled time must pass, so this also works at a time scale of zero. Releasing the
            // axis clears the wait, so a new press steps at once.
            if (f_sliderCooldown > 0f)
            {
                if(value == 0)
                {
                    f_sliderCooldown = 0f;
                }
                else
                {
                    f_sliderCooldown -= Time.unscaledDeltaTime;
                }
            }

            //move the slider
            if (f_sliderCooldown <= 0f && value != 0)
            {
                float oldSliderValue = f_sliderValue;

                // With a value of 0.95, an increment of 0.1, a max of 1 and positive input, 1.05
                // is clamped to 1. At the limit the value stays the same, so no cooldown starts
                // and no event fires.
                f_sliderValue = Mathf.Min(Mathf.Max(f_sliderValue + f_sliderIncrement * Mathf.Sign(value), f_sliderMin), f_sliderMax);

                //sound effect if its changed
                if (oldSliderValue != f_sliderValue)
                {
                    f_sliderCooldown = 0.2f;

                    MoveSlider(f_sliderValue);
                }
            }

            //de-select the slider
            if (Input.GetButtonDown("Jump"))
            {
                // DeSelect uses myMenu, which Select assigns. The Jump press is checked after
                // movement in the same frame.
                DeSelect();
            }
        }
    }

    //move the knob based on a value between the slider's min and max
    private void MoveSlider(float newValue)
    {
        //assign new value
        f_sliderValue = newValue;

        //calculate offset
        Vector2 knobOffset = new Vector2(v_maxKnobPosition.x - v_minKnobPosition.x, v_maxKnobPosition.y - v_minKnobPosition.y);
        // With min 0, max 1 and value 0.3, the knob sits 30% of the way from the min position to
        // the max position. f_sliderMax must differ from f_sliderMin.
        float sliderIncreasePercent = (f_sliderValue - f_sliderMin) / (f_sliderMax - f_sliderMin);

        knobRenderer.transform.localPosition = new Vector2(v_minKnobPosition.x + (sliderIncreasePercent * knobOffset.x), v_minKnobPosition.y + (sliderIncreasePercent * knobOffset.y));

        //play effect and update finction
        Settings.instance.menuMovementEvent.Invoke();
        valueChangeEvent.Invoke(newValue);
    }

    //select the slider
    public override bool Select(Menu menu)
    {
        myMenu = menu;
        selectionEvent.Invoke();
        selected = true;

        knobRenderer.sprite = selectedKnobSprite;

        // Always returns true, so the menu gives up input until DeSelect calls GrantMenuControl.
        return selected;
    }

    //de-select the slider
    protected override void DeSelect()
    {
        selected = false;

        //give menu control back to the menu
        myMenu.GrantMenuControl();

        knobRenderer.sprite = knobSprite;

        deselectionEvent.Invoke();
    }
}
