// Stand-in for the engine's GrayscaleEffect image effect (not the real effect): nothing is rendered; the game only
// switches the component on and off through Behaviour.enabled.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
}
