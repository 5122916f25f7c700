using UnityEngine;

/// <summary>
/// Freezes the "run" animation on a chosen frame,
/// also in the editor.
/// </summary>
[ExecuteInEditMode]
public class AnimationFrameTool : MonoBehaviour
{
    public int AnimationFreezeFrame = 0;
    public bool ResetAnimation = false;

    void Start()
    {
        this.SetAnimationFrame();
    }

    private void SetAnimationFrame()
    {
        // Throws if the object has no Animation holding a clip named "run".
        AnimationState state = animation["run"];
        state.enabled = true;
        state.weight = 1;
        // Frame to seconds at 30 fps: frame 45 becomes 1.5 s.
        state.time = this.AnimationFreezeFrame / 30.0f; // 30 = fps
        // Sample applies the pose at once, then the state is disabled so playback doesn't move it
        // off that frame.
        animation.Sample();
        state.enabled = false;
    }

    void Update()
    {
        if (ResetAnimation)
        {
            this.SetAnimationFrame();
            // Cleared after one use, so ticking the box in the inspector applies the frame once.
            ResetAnimation = false;
        }
    }
}
