/*
 * Sits on a child of a Bot and, when a living target with isPlayer enters its trigger, puts the
 * parent into Danger and sets dangerLock. The lock is cleared when that target leaves.
 */
using UnityEngine;

public class BotTrigger : MonoBehaviour
{
    Bot bot;
    private void Awake()
    {
        // The parent object must carry the Bot.
        bot = transform.parent.GetComponent<Bot>();
    }

    private void OnTriggerEnter(Collider collider)
    {
        //Search Target component
        BotTarget target = BotTarget.FindTarget(collider);

        if (target == null)
        {
            return;
        }

        //Check
        if(!target.isAlive)
        {
            return;
        }

        //Danger mod
        if (target.isPlayer)
        {
            Debug.Log("PLAYER DANGER");
            // ChangeState runs before the lock is set, so this call takes Danger as its requested
            // state.
            bot.ChangeState(BotState.Danger);
            bot.dangerLock = true;
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        BotTarget target = BotTarget.FindTarget(collider);

        if (target == null)
        {
            return;
        }

        //Check
        if (!target.isAlive)
        {
            return;
        }

        if (target.isPlayer)
        {
            bot.dangerLock = false;
        }
    }
}
