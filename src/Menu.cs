/*
 * Grid menu driven by the stick and Jump. LateUpdate moves a highlight across columns of
 * MenuSelectable options, with a repeat cooldown, and on Jump asks the highlighted option to
 * Select. An option that accepts takes control, and the menu stops reading input until
 * GrantMenuControl gives control back; ActiveMenu opens the menu at the first option.
 */
using System.Collections.Generic;
using UnityEngine;

public class Menu : MonoBehaviour
{
    //List
    public List<MenuOptionColumn> menuColumns;

    protected MenuSelectable highlightedOption;
    protected MenuSelectable selectedOption;
    /// <summary>
    /// Set when control arrives, so the Jump press that caused it is not read again on the same
    /// frame.
    /// </summary>
    protected bool waitFrame = false;
    protected int i_menuIndex_x = 0;
    protected int i_menuIndex_y = 0;
    protected float f_menuCooldown = 0;
    protected bool b_cooldownRefreshed = false;

    protected virtual void LateUpdate()
    {
        if (selectedOption == null)
        {
            float x_axis = Input.GetAxisRaw("Horizontal");
            Helper.DeadZoneCheck(ref x_axis, Settings.instance.v_controllerDeadZones.x);
            float y_axis = Input.GetAxisRaw("Vertical");
            Helper.DeadZoneCheck(ref y_axis, Settings.instance.v_controllerDeadZones.y);

            // Releasing the stick clears the cooldown so the next tap moves at once. Holding it
            // repeats a move every 0.5 s of unscaled time, so the menu still works with
            // Time.timeScale at 0.
            if (f_menuCooldown > 0 && x_axis == 0 && y_axis == 0)
            {
                f_menuCooldown = 0;
            }
            else
                f_menuCooldown -= Time.unscaledDeltaTime;

            //Horizontal MenuControl
            if (menuColumns.Count > 1 && x_axis != 0 && f_menuCooldown <= 0)
            {
                // Moves one column with wrap-around: from the last of three columns, right goes
                // back to column 0. The row index is passed by reference, so the column may write
                // it back.
                i_menuIndex_x = i_menuIndex_x + (int)x_axis;
                int lcount = menuColumns.Count;
                if (i_menuIndex_x >= lcount)
                    i_menuIndex_x = 0;
                else if (i_menuIndex_x < 0)
                    i_menuIndex_x = lcount - 1;

                f_menuCooldown = 0.5f;
                HighlightSelectable(menuColumns[i_menuIndex_x].GetSelectable(ref i_menuIndex_y));
            }
            // Only one move happens per frame, because a horizontal move sets the cooldown, which
            // blocks this vertical check.
            if (y_axis != 0 && f_menuCooldown <= 0)
            {
                // A positive vertical axis lowers the row index, and rows wrap the same way as
                // columns.
                i_menuIndex_y = i_menuIndex_y - (int)y_axis;
                var column = menuColumns[i_menuIndex_x];
                int lcount = column.columnOptions.Count;
                if (i_menuIndex_y >= lcount)
                    i_menuIndex_y = 0;
                else if (i_menuIndex_y < 0)
                    i_menuIndex_y = lcount - 1;
                f_menuCooldown = 0.5f;
                HighlightSelectable(column.GetSelectable(ref i_menuIndex_y));
            }

            if (waitFrame)
                waitFrame = false;//this is so when the system gives menu control, the button that was used to activate it isnt instantly pressed again.
            else
            {
                if (Input.GetButtonDown("Jump") && highlightedOption != null)
                {
                    // The option takes control only when Select returns true; otherwise the
                    // highlight stays and navigation continues.
                    if (highlightedOption.Select(this))
                    {
                        selectedOption = highlightedOption;
                        highlightedOption.NoHighlight();
                        highlightedOption = null;
                    }

                }
            }
        }
    }

    public void ActiveMenu()
    {
        waitFrame = true;
        i_menuIndex_x = 0;
        i_menuIndex_y = 0;
        HighlightSelectable(menuColumns[i_menuIndex_x].GetSelectable(ref i_menuIndex_y));
    }

    public void GrantMenuControl()
    { 
        selectedOption = null;
        HighlightSelectable(menuColumns[i_menuIndex_x].GetSelectable(ref i_menuIndex_y));
        waitFrame = true;
    }

    /// <summary>
    /// The selectable must not be null, since Highlight is called on it. The movement event fires
    /// on every call, including the calls from ActiveMenu and GrantMenuControl.
    /// </summary>
    public void HighlightSelectable(MenuSelectable selectable)
    {
        if (highlightedOption != null)
            highlightedOption.NoHighlight();
        highlightedOption = selectable;
        highlightedOption.Highlight();
        Settings.instance.menuMovementEvent.Invoke();
    }
}
