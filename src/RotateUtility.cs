/*
 * Turns a transform around a point by a set angle over a set time, eased with SmoothStep, one
 * frame per call. Call RotateObjectAroundPoint every frame until it returns true. Passing
 * different amount or time values restarts the easing.
 */
using UnityEngine;

public class RotateUtility
{
    private Transform transform;
    private float rate = 1f;
    private float step;
    private float smoothStep;
    private float lastStep;
    private float previous_rotateAmount;
    private float previous_rotateTime;
    private bool rotatation_completed;

    public RotateUtility(Transform _trans)
    {
        this.transform = _trans;
    }

    public void Reset()
    {
        this.step = 0f;
        this.smoothStep = 0f;
        this.lastStep = 0f;
        this.previous_rotateAmount = -1f;
        this.previous_rotateTime = -1f;
        this.rotatation_completed = false;
    }

    public bool RotateObjectAroundPoint(Vector3 point, Vector3 axis, float rotateAmount, float rotateTime)
    {
        // A new rotation begins on the first call, after each completion (both steps are back to
        // 0), or when either argument changes. A change partway through keeps the angle already
        // turned and starts the easing again from zero.
        if (((this.step == 0f) && (this.lastStep == 0f)) || ((this.previous_rotateAmount != rotateAmount) || (this.previous_rotateTime != rotateTime)))
        {
            this.Reset();
            // For example, rotateTime 0.5 gives rate 2. A frame of 0.1 s moves step to 0.2, and
            // SmoothStep gives 0.104, so 90 degrees turns 9.36.
            this.rate = 1f / rotateTime;
            this.previous_rotateTime = rotateTime;
            this.previous_rotateAmount = rotateAmount;
        }

        if (this.step < 1f)
        {
            this.step += Time.deltaTime * this.rate;
            this.smoothStep = Mathf.SmoothStep(0f, 1f, this.step);
            // Only the difference from the previous eased value is applied. The per-frame angles
            // therefore add up to exactly rotateAmount once smoothStep reaches 1.
            this.transform.RotateAround(point, axis, rotateAmount * (this.smoothStep - this.lastStep));
            this.lastStep = this.smoothStep;
        }

        if (this.step >= 1f)
        {
            // SmoothStep clamps at 1, so when step crosses 1 inside this call, lastStep is already
            // 1 and this adds nothing.
            if (this.step > 1f)
            {
                this.transform.RotateAround(point, axis, rotateAmount * (1f - this.lastStep));
            }
            this.step = 0f;
            this.lastStep = 0f;
            this.rotatation_completed = true;
            return true;
        }

        return false;
    }
}
