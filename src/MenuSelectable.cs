using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base for menu entries: swaps between two sprites on highlight and reports through Select whether
/// it keeps input after being chosen.
/// </summary>
public class MenuSelectable : MonoBehaviour
{
    protected SpriteRenderer mySprite;
    protected bool selected = false;

    protected Menu myMenu;

    [SerializeField]
    private Sprite defaultSprite;
    [SerializeField]
    private Sprite selectedSprite;

    //events
    public UnityEvent selectionEvent;
    public UnityEvent deselectionEvent;

    //save the renderer
    public virtual void Awake()
    {
        mySprite = GetComponent<SpriteRenderer>();
    }

    //assign a sprite to the option
    public void AssignSprite(Sprite newSprite)
    {
        mySprite.sprite = newSprite;
    }

    //switch the sprite to it's highlighted version
    public void Highlight()
    {
        AssignSprite(selectedSprite);
    }

    //switch the sprite to it's unhighlighted version
    public void NoHighlight()
    {
        AssignSprite(defaultSprite);
    }

    //If false control of the menu should return to the menu, if true something is done with the selection
    public virtual bool Select(Menu menu)
    {
        //play sound effect
        selectionEvent.Invoke();
        // Plain entries do nothing further, so returning false hands control straight back to the
        // menu.
        return false;
    }

    //protected method so it can only be called by this class or by inheriting classes
    protected virtual void DeSelect()
    {

    }
}
