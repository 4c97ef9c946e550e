/*
 * Reacts to a trigger call according to its configured type. The jump tutorial type shows its
 * dialog on every call, while each type reports its analytics event only on the first call.
 */
using UnityEngine;

public class DefaultTrigger : MonoBehaviour
{
    public enum TriggerType {
        TUTORIAL_JUMP,
        ANALYTICS
    }

    public TriggerType triggerType;

    bool triggered = false;

    public void Trigger()
    {
        switch (triggerType)
        {
            case TriggerType.TUTORIAL_JUMP:
                Dialog.instance.ShowDialog(Dialog.TYPE.TUTORIAL_JUMP1);
                if (triggered == false)
                {
                    AnalyticsManager.instance.ArriveOnTutorialTrigger1();
                }
                break;

            case TriggerType.ANALYTICS:
                if (triggered == false)
                {
                    AnalyticsManager.instance.ArriveOnTutorialTrigger2();
                }
                break;
        }
        // Set only after the switch, so the first call still sees false and sends its event.
        triggered = true;
    }
}
