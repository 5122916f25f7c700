/*
 * Count adds one to the TutorialManager duck counter through its instance.
 */
using UnityEngine;

public class TutorialDuckCounter : MonoBehaviour
{
    public TutorialDuckCounter()
    {
    }

    public void Count()
    {
        TutorialManager.I().TutorialDuckComplete();
    }
}
