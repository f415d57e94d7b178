/*
 * Polls keyboard and mouse into per-action flags kept as shared static state. InitSettings copies
 * the default bindings into Actions. InputsStart calls Update every rendered frame to raise
 * pressedDown, pressed and pressedUp for any bound key and to derive WASD, Wheel and Mouse.
 * InputsEnd calls EndMovement each physics step to clear all flags. Flags only turn true in
 * Update, so a press stays visible until the next fixed step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class Inputs : Behaviour
{
    public static Vector2 WASD = Vector2.zero;
    public static Vector2 Mouse = Vector2.zero;
    public static float Wheel = 0;
    /// <summary>
    /// Default bindings keyed by the action's enum name. Any key in an action's list triggers it,
    /// so Shift answers to either shift key.
    /// </summary>
    static Dictionary<string, InputsGroup> Actions_Def = new()
    {
        { InputsEnum.W.ToString(), new(new() { KeyCode.W }) },
        { InputsEnum.A.ToString(), new(new() { KeyCode.A }) },
        { InputsEnum.S.ToString(), new(new() { KeyCode.S }) },
        { InputsEnum.D.ToString(), new(new() { KeyCode.D }) },
        { InputsEnum.Shift.ToString(), new(new() { KeyCode.LeftShift, KeyCode.RightShift }) },
        { InputsEnum.Jump.ToString(), new(new() { KeyCode.Space }) },
        { InputsEnum.Crouch.ToString(), new(new() { KeyCode.C }) },
        { InputsEnum.Ctrl.ToString(), new(new() { KeyCode.LeftControl, KeyCode.RightControl }) },
        { InputsEnum.Alt.ToString(), new(new() { KeyCode.LeftAlt, KeyCode.RightAlt }) },
        { InputsEnum.MouseLock.ToString(), new(new() { KeyCode.V }) },
        { InputsEnum.WheelUp.ToString(), new(new() { KeyCode.WheelUp }) },
        { InputsEnum.WheelDown.ToString(), new(new() { KeyCode.WheelDown }) },
        { InputsEnum.Save.ToString(), new(new() { KeyCode.N }) },
        { InputsEnum.Load.ToString(), new(new() { KeyCode.M }) },
        { InputsEnum.Debug.ToString(), new(new() { KeyCode.L }) },
        { InputsEnum.Cheat.ToString(), new(new() { KeyCode.U }) },
        { InputsEnum.Reset.ToString(), new(new() { KeyCode.R }) },
        { InputsEnum.TP.ToString(), new(new() { KeyCode.H }) },
        { InputsEnum.temp.ToString(), new(new() { KeyCode.T }) },
        { InputsEnum.Forward.ToString(), new(new() { KeyCode.Mouse4 }) },
        { InputsEnum.Back.ToString(), new(new() { KeyCode.Mouse3, KeyCode.Escape }) },
        { InputsEnum.N1.ToString(), new(new() { KeyCode.Alpha1 }) },
        { InputsEnum.N2.ToString(), new(new() { KeyCode.Alpha2 }) },
        { InputsEnum.N3.ToString(), new(new() { KeyCode.Alpha3 }) },
        { InputsEnum.N4.ToString(), new(new() { KeyCode.Alpha4 }) },
        { InputsEnum.N5.ToString(), new(new() { KeyCode.Alpha5 }) },
        { InputsEnum.N6.ToString(), new(new() { KeyCode.Alpha6 }) },
        { InputsEnum.N7.ToString(), new(new() { KeyCode.Alpha7 }) },
        { InputsEnum.N8.ToString(), new(new() { KeyCode.Alpha8 }) },
        { InputsEnum.N9.ToString(), new(new() { KeyCode.Alpha9 }) },
        { InputsEnum.N0.ToString(), new(new() { KeyCode.Alpha0 }) },
        { InputsEnum.Act0.ToString(), new(new() { KeyCode.Mouse0 }) },
        { InputsEnum.Act1.ToString(), new(new() { KeyCode.Mouse1 }) },
        { InputsEnum.Interact.ToString(), new(new() { KeyCode.F }) },
        { InputsEnum.Drop.ToString(), new(new() { KeyCode.G }) },
        { InputsEnum.Inventory.ToString(), new(new() { KeyCode.X }) },
        { InputsEnum.StatsSystem.ToString(), new(new() { KeyCode.Tab, KeyCode.E}) },
        { InputsEnum.Craft.ToString(), new(new() { KeyCode.Q}) },
        { InputsEnum.BackpackDrop.ToString(), new(new() { KeyCode.L}) },
    };
    /// <summary>
    /// Live bindings. This is null until InitSettings runs, so Update and EndMovement throw if they
    /// run before it.
    /// </summary>
    public static Dictionary<string, InputsGroup> Actions;
    /// <summary>
    /// Builds Actions anew with a fresh key list per action. Editing a live binding therefore
    /// leaves Actions_Def intact, and calling this again restores the defaults.
    /// </summary>
    public static void InitSettings()
    {
        Actions = new();
        for (int i = 0; i < Actions_Def.Count; i++)
        {
            List<KeyCode> keyCodes = new();
            for (int j = 0; j < Actions_Def.ElementAt(i).Value.Keys.Count; j++)
            {
                keyCodes.Add(Actions_Def.ElementAt(i).Value.Keys[j]);
            }
            Actions.Add(Actions_Def.ElementAt(i).Key, new InputsGroup(keyCodes));
        }
    }
    public static void Update()
    {
        for (int i = 0; i < Actions.Count; i++)
        {
            // Each key of an action is checked in turn. Any one of them can set a flag, and
            // nothing here clears one.
            for (int j = 0; j < Actions.ElementAt(i).Value.Keys.Count; j++)
            {
                // Wheel bindings read the sign of the scroll delta instead of key state, and they
                // only ever raise pressedDown.
                if (Actions.ElementAt(i).Value.Keys[j] == KeyCode.WheelUp)
                {
                    if (0 < Input.mouseScrollDelta.y) Actions.ElementAt(i).Value.pressedDown = true;
                }
                else if (Actions.ElementAt(i).Value.Keys[j] == KeyCode.WheelDown)
                {
                    if (0 > Input.mouseScrollDelta.y) Actions.ElementAt(i).Value.pressedDown = true;
                }
                else
                {
                    if (Input.GetKeyDown(Actions.ElementAt(i).Value.Keys[j])) Actions.ElementAt(i).Value.pressedDown = true;
                    if (Input.GetKey(Actions.ElementAt(i).Value.Keys[j])) Actions.ElementAt(i).Value.pressed = true;
                    if (Input.GetKeyUp(Actions.ElementAt(i).Value.Keys[j])) Actions.ElementAt(i).Value.pressedUp = true;
                }
            }
        }
        // Opposite keys cancel: A alone gives 0 + (-1) = -1, and A with D gives 1 + (-1) = 0.
        WASD.x = (Actions[InputsEnum.D.ToString()].pressed ? 1 : 0) + (Actions[InputsEnum.A.ToString()].pressed ? -1 : 0);
        WASD.y = (Actions[InputsEnum.W.ToString()].pressed ? 1 : 0) + (Actions[InputsEnum.S.ToString()].pressed ? -1 : 0);
        // Gives +1, -1 or 0 from the two wheel actions' pressedDown flags. Both set in the same
        // window cancel to 0.
        Wheel = (Actions[InputsEnum.WheelUp.ToString()].pressedDown ? 1 : 0) - (Actions[InputsEnum.WheelDown.ToString()].pressedDown ? 1 : 0);
        // Axis values from the Input Manager, overwritten every frame rather than accumulated.
        Mouse.x = Input.GetAxis("Mouse X");
        Mouse.y = Input.GetAxis("Mouse Y");
    }
    /// <summary>
    /// Clears every action's flags, so whatever Update set since the previous call is lost.
    /// </summary>
    public static void EndMovement()
    {
        for (int i = 0; i < Actions.Count; i++)
        {
            Actions.ElementAt(i).Value.pressedDown = false;
            Actions.ElementAt(i).Value.pressed = false;
            Actions.ElementAt(i).Value.pressedUp = false;
        }
    }
}
public class InputsGroup
{
    public bool pressedDown = false;
    public bool pressed = false;
    public bool pressedUp = false;
    public List<KeyCode> Keys;
    /// <summary>
    /// Shallow copy: the clone shares the same Keys list, so changing its keys changes the
    /// original's too.
    /// </summary>
    public InputsGroup Clone() => (InputsGroup)MemberwiseClone();
    public InputsGroup(List<KeyCode> Keys)
    {
        this.Keys = Keys;
    }
}
public class InputsEnd : MonoBehaviour
{
    /// <summary>
    /// Clears input once per physics step. In frames with no fixed step, flags from several Update
    /// calls accumulate.
    /// </summary>
    private void FixedUpdate()
    {
        Inputs.EndMovement();
    }
}
public class InputsStart : MonoBehaviour
{
    /// <summary>
    /// Polls input every rendered frame.
    /// </summary>
    void Update()
    {
        Inputs.Update();
    }
}
