/*
 * Decides how player input is acted on while the player is on a track block of a given kind.
 * CharacterControls keeps per-block flags plus one tutorial switch shared by all blocks.
 * LeftBlock, RightBlock and JunctionBlock allow at most one turn per block. HandleControls calls
 * PreTurnLeft or PreTurnRight and sets DeferredTurn, so that a later DeferredAction call performs
 * the actual turn, while ForceControls does both steps at once. StraightBlock only jumps and
 * ducks, as its constructor flags permit.
 */
using UnityEngine;

public class CharacterControls
{
    /// <summary>
    /// Set once a turn is taken or refused through DontTurn. It blocks any further turn on this
    /// block until ObjectReset.
    /// </summary>
    public bool DidTurnActionHappen = false;
    public bool DidJumpActionHappen = false;
    public bool DidDuckActionHappen = false;

    /// <summary>
    /// True between the PreTurn call and the matching turn call made in DeferredAction.
    /// </summary>
    public bool DeferredTurn = false;

    protected static Vector3 BlockPosition;

    /// <summary>
    /// Static, so this one switch governs the tutorial behaviour of every block.
    /// </summary>
    protected static bool ShowTutorialInfo = false;

    public virtual void DoTutorialCounter()
    {
    }
    
    public virtual void HandleControls(bool left, bool right, bool up, bool down)
    {
    }

    public virtual void ForceControls(bool left, bool right)
    {
    }

    public virtual void TriggerAction()
    {
    }

    public virtual void ExitAction()
    {
    }

    public virtual void DeferredAction()
    {
    }

    public virtual void DoTutorialAction(BlockProperty origin_block)
    {
    }

    public virtual void ObjectReset()
    {
        // The jump and duck flags are left as they are.
        DidTurnActionHappen = false;
        DeferredTurn = false;
    }

    public virtual void DontTurn()
    {
        // Marking the turn as taken makes later turn input on this block do nothing, and drops any
        // pending deferred turn.
        DidTurnActionHappen = true;
        DeferredTurn = false;
    }
    #region mutator methods
    static public void SetTutorialMode(bool m)
    {
        ShowTutorialInfo = m;
    }//end of SetTutorialMode

    static public bool IsTutorialMode()
    {
        return ShowTutorialInfo;
    }//end of IsTutorialMode

    #endregion mutator methods
}; // end of class CharacterControls

public class LeftBlock : CharacterControls
{
    public override void HandleControls(bool left, bool right, bool up, bool down)
    {
        // God mode acts as if left were always held, so the turn happens on the first call.
        if (PlayerControl.I().IsGodMode)
            left = true;

        // When a turn starts in this call, up is ignored for that call. Once the turn is used, up
        // triggers a jump.
        if (left && !DidTurnActionHappen)
        {
            DidTurnActionHappen = true;
            PlayerControl.I().PreTurnLeft();
            DeferredTurn = true;

            if (ShowTutorialInfo)
            {
                TutorialManager.I().TutorialTurnComplete();
            }
        }
        else if (up)
        {
            DidJumpActionHappen = true;
            PlayerControl.I().Jump();
        }
    }

    public override void ForceControls(bool left, bool right)
    {
        if (left && !DidTurnActionHappen)
        {
            DidTurnActionHappen = true;
            // Both turn steps run at once, so DeferredTurn is not set and DeferredAction has
            // nothing left to do.
            PlayerControl.I().PreTurnLeft();
            PlayerControl.I().TurnLeft();

            if (ShowTutorialInfo)
            {
                TutorialManager.I().TutorialTurnComplete();
            }
        }

    }

    public override void DeferredAction()
    {
        // Cleared after turning so that a second call does not turn again.
        if (DeferredTurn)
        {
            PlayerControl.I().TurnLeft();
            DeferredTurn = false;
        }
    }

    public override void DoTutorialAction(BlockProperty block_origin)
    {
        if (ShowTutorialInfo)
        {
            // Both swipe directions are enabled, not only the one this block uses.
            PlayerControl.I().AllowSwipeLeft(true);
            PlayerControl.I().AllowSwipeRight(true);
            TutorialPanel.I().ShowTutorialMessage("Push Right Stick left\nOr Press X", 1.0f, true, 100.0f, false );
            TutorialPanel.I().DoSwipeLeft();
            TutorialPanel.I().DoRightStick(1.0f);
            TutorialPanel.I().RightStickAnimPlay("gui_tutorial_stick_left");
        }
    }
}// end of class LeftBlock

public class RightBlock : CharacterControls
{

    public override void HandleControls(bool left, bool right, bool up, bool down)
    {
        // Mirrors LeftBlock, with right in place of left throughout.
        if (PlayerControl.I().IsGodMode)
            right = true;

        if (right && !DidTurnActionHappen)
        {
            DidTurnActionHappen = true;
            PlayerControl.I().PreTurnRight();
            DeferredTurn = true;

            if (ShowTutorialInfo)
            {
                TutorialManager.I().TutorialTurnComplete();
            }
        }
        else if (up)
        {
            DidJumpActionHappen = true;
            PlayerControl.I().Jump();
        }
    }

    public override void ForceControls(bool left, bool right)
    {
        if (right && !DidTurnActionHappen)
        {
            DidTurnActionHappen = true;
            PlayerControl.I().PreTurnRight();
            PlayerControl.I().TurnRight();

            if (ShowTutorialInfo)
            {
                TutorialManager.I().TutorialTurnComplete();
            }
        }

    }

    public override void DeferredAction()
    {
        if (DeferredTurn)
        {
            PlayerControl.I().TurnRight();
            DeferredTurn = false;
        }
    }

    public override void DoTutorialAction(BlockProperty block_origin)
    {
        if (ShowTutorialInfo)
        {
            PlayerControl.I().AllowSwipeLeft(true);
            PlayerControl.I().AllowSwipeRight(true);
            TutorialPanel.I().ShowTutorialMessage("Push Right Stick right\nOr Press B", 1.0f, true, 100.0f, false );
            TutorialPanel.I().DoRightStick(1.0f);
            TutorialPanel.I().RightStickAnimPlay("gui_tutorial_stick_right");
            TutorialPanel.I().DoSwipeRight();
        }
    }
}// end of class RightBlock

public class StraightBlock : CharacterControls
{
    /// <summary>
    /// These defaults are replaced by the constructor, which is the only way to build this block.
    /// </summary>
    private bool CanJump = true;
    private bool CanDuck = true;

    public StraightBlock( bool can_jump, bool can_duck )
    {
        CanJump = can_jump;
        CanDuck = can_duck;
    }

    public override void HandleControls(bool left, bool right, bool up, bool down)
    {

        // Jump and duck are checked independently, so both can fire in one call, and neither is
        // limited to once per block.
        if (up && CanJump)
        {
            PlayerControl.I().Jump();
            DidJumpActionHappen = true;
        }

        if (down && CanDuck)
        {
            PlayerControl.I().Duck();
            DidDuckActionHappen = true;
        }
    }

    public override void DoTutorialAction( BlockProperty block_origin )
    {
        if (ShowTutorialInfo)
        {
            // When both are allowed, the duck prompt is set up first and the jump prompt after it.
            if (CanDuck)
            {
                PlayerControl.I().AllowSwipeDown(true);
                TutorialPanel.I().ShowTutorialMessage("Swipe Down", 1.0f, true, 100.0f, false);
                TutorialPanel.I().DoSwipeDown();
            }

            if (CanJump)
            {
                PlayerControl.I().AllowSwipeUp(true);
                TutorialPanel.I().ShowTutorialMessage("Swipe Up", 1.0f, true, 100.0f, false );
                TutorialPanel.I().DoSwipeUp();
            }
        }
    }

} // end of class StraightBlock

public class JunctionBlock : CharacterControls
{
    private enum JunctionTile
    {
        JT_LEFT = 0,
        JT_RIGHT,
        JT_TEE,

    }

    private enum JunctionDirection
    {
        JD_NONE = 0,
        JD_LEFT,
        JD_RIGHT,
    }

    private JunctionTile TileDirection;
    private JunctionDirection ChosenDirection;


    public override void ObjectReset()
    {
        base.ObjectReset();
        ChosenDirection = JunctionDirection.JD_NONE;
    }


    public override void HandleControls(bool left, bool right, bool up, bool down)
    {
        // Reset on every call, then set from the block's junction flags.
        TileDirection = JunctionTile.JT_LEFT;

        if (BlockIdentifier.CurrentBlockProperty != null)
        {
            // JunctionRight is checked first, so a block flagged both ways acts as a right-only
            // junction and discards left input. A null CurrentBlockProperty leaves both inputs as
            // given.
            if (BlockIdentifier.CurrentBlockProperty.JunctionRight)
            {
                left = false;
                TileDirection = JunctionTile.JT_RIGHT;
            }
            else if (BlockIdentifier.CurrentBlockProperty.JunctionLeft)
            {
                right = false;
                TileDirection = JunctionTile.JT_LEFT;
            }
            else if (BlockIdentifier.CurrentBlockProperty.JunctionTea)
            {
                if ( PlayerControl.I().IsGodMode)
                {
                    // Integer Random.Range excludes the upper bound, so values 0 to 49 out of 0 to
                    // 99 go right, an even split.
                    if (Random.Range(0, 100) < 50)
                    {
                        right = true;
                    }
                    else
                    {
                        left = true;
                    }
                }
            }
        }

        // Right is tested first, so pressing both directions at a tee turns right.
        if (right && !DidTurnActionHappen)
        {
            DidTurnActionHappen = true;
            PlayerControl.I().PreTurnRight();
            // Remembered so DeferredAction knows which turn to complete, since this block can go
            // either way.
            ChosenDirection = JunctionDirection.JD_RIGHT;
            DeferredTurn = true;
            
            if (ShowTutorialInfo)
            {
                TutorialManager.I().TutorialTurnComplete();
            }
        }
        else if (left && !DidTurnActionHappen)
        {
            DidTurnActionHappen = true;
            PlayerControl.I().PreTurnLeft();
            ChosenDirection = JunctionDirection.JD_LEFT;
            DeferredTurn = true;
        }
        else if (up)
        {
            DidJumpActionHappen = true;
            PlayerControl.I().Jump();
        }
    }

    public override void ForceControls(bool left, bool right)
    {
        // Up and down are passed as false, so forcing never jumps or ducks. DeferredAction then
        // completes the turn in the same call.
        HandleControls(left, right, false, false);
        DeferredAction();
    }

    public override void DeferredAction()
    {
        if (DeferredTurn)
        {
            // JD_NONE matches no case, so in that case only the flag is cleared.
            switch (ChosenDirection)
            {
                case JunctionDirection.JD_LEFT: PlayerControl.I().TurnLeft(); break;
                case JunctionDirection.JD_RIGHT: PlayerControl.I().TurnRight(); break;
                // drop through, dont need a case for JD_NONE or default 
            }

            DeferredTurn = false;

            // Reported here for either direction, once the turn has been performed.
            if (ShowTutorialInfo)
            {
                TutorialManager.I().TutorialTurnComplete();
            }
        }
    }

    public override void DoTutorialAction(BlockProperty origin_block )
    {
        if (ShowTutorialInfo)
        {
            // Only blocks flagged JunctionLeft show a prompt; other junction blocks show nothing.
            if ( origin_block.JunctionLeft)
            {
                PlayerControl.I().AllowSwipeLeft(true);
                PlayerControl.I().AllowSwipeRight(true);
                TutorialPanel.I().ShowTutorialMessage("\nTurn Left at Junction\nif you want", 1.5f, true, 100.0f, false );
                TutorialPanel.I().DoSwipeLeft();
                TutorialPanel.I().DoRightStick(1.0f);
                TutorialPanel.I().RightStickAnimPlay("gui_tutorial_stick_left");
            }
        }
    }

} // end of class JunctionBlock
