/*
 * Marks an object that bots can target, holding its alive state and a share cooldown that drains
 * each physics step.
 */
using UnityEngine;
using System;

[SelectionBase]
public class BotTarget : MonoBehaviour
{
    public bool isPlayer;
    public float triggerPower = 1;
    public bool isAlive = true;
    public float _shareDelay = 1f;
    public float shareDelay;

    private void FixedUpdate()
    {
        // Drains by the fixed step and clamps into 0.._shareDelay, so 0.3 becomes 0.28 at a 0.02
        // step and stays at 0.
        shareDelay = Math.Clamp(shareDelay - Time.fixedDeltaTime, 0, _shareDelay);
    }

    public void ShareLocation()
    {
    }
    public virtual void Death()
    {
        isAlive = false;
    }
    /// <summary>
    /// Looks on the collider's object, then its parent, then its grandparent, and returns the first
    /// BotTarget found or null.
    /// </summary>
    public static BotTarget FindTarget(Collider col)
    {
        if (col.TryGetComponent(out BotTarget tg))
        {
            return tg;
        }
        else if (col.transform.parent != null && col.transform.parent.TryGetComponent(out tg))
        {
            return tg;
        }
        else if (col.transform.parent != null && col.transform.parent.parent != null && col.transform.parent.parent.TryGetComponent(out tg))
        {
            return tg;
        }
        else return null;
    }
}
