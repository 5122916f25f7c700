/*
 * Count adds one to the TutorialManager jump counter through its instance.
 */
using UnityEngine;

public class TutorialJumpCounter : MonoBehaviour
{
    public TutorialJumpCounter()
    {
    }

    public void Count()
    {
        TutorialManager.I().TutorialJumpComplete();
    }
}
