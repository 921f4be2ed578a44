/*
 * A tower on the battle grid that rotates the square block of boxes within Radius of its own cell
 * by a quarter turn. Clicks are ignored while the battle is locked or while the tutorial limits
 * input to another tower. In the stage-two editor mode a click applies the colour rotation at once
 * through GeneratorRotate and records the tower as a help step; otherwise it counts a move and
 * animates the rotation. TowerX and TowerY are linked, so turning either turns the other as well.
 * DoRotate first chains the boxes on each ring through Prev/Next, then records every box's target
 * colours, then starts all boxes moving; Cross towers turn their second ring the other way.
 */
using UnityEngine;
using System;

public class Tower : BattleItem
{
    public const string HELP_ANIM = "Press";
    public const int Distance = 1;

    public static Tower TowerX;
    public static Tower TowerY;

    public bool Cross;
    public BoxCollider TowerCollider;

    public int Radius = 1;
    public bool Forward = true;

    /// <summary>
    /// Null when the selected battle item is not a Tower.
    /// </summary>
    public static Tower Selected
    {
        get { return BattleItem.Selected as Tower; }
    }

    private EventDelegate _onHideEvent;
    private EventDelegate _onShowEvent;

    /// <summary>
    /// The help animation runs as a chain of one-shot callbacks: PlayHelpProcess1 plays the press
    /// animation backwards, its finish runs PlayHelpProcess2 forwards, and that finish runs
    /// PlayHelpProcess3, which clears Animated.
    /// </summary>
    public void Start()
    {
        _onHideEvent = new EventDelegate(PlayHelpProcess2) { oneShot = true };
        _onShowEvent = new EventDelegate(PlayHelpProcess3) { oneShot = true };
    }

    public void OnClick()
    {
        if (Battle.IsLocked)
        {
            Debug.Log("Tower Rotate break!");
            return;
        }
        // While the tutorial is active only AccessTower accepts clicks.
        if (Tutorual.AccessTower != null && Tutorual.AccessTower != this) 
        {
            return;
        }

        ActiveAnimation.Play(Anim, HELP_ANIM, AnimationOrTween.Direction.Forward);

        // Editor mode: colours change at once, and the tower is stored both as a help step and as
        // a move.
        if (Battle.Type == GameType.EditorStageTwo) {
            GeneratorRotate();
            Battle.Instance.TowerHelp.Add(this);
            Battle.Instance.Moves.Add(this);
            Battle.CurrentMoves++;
        }
        else 
        {
            // The counter is raised before the comparison, so with TargetMoves 5 the restart hint
            // appears on the sixth click.
            Battle.CurrentMoves++;

            if (Battle.CurrentMoves == Battle.TargetMoves + 1) {
                Tutorual.ShowRestartTutorial();
            }

            // Recorded before rotating, so the move list already holds this tower when the
            // tutorial advances.
            Battle.Instance.Moves.Add(this);


            Rotate(false);
            if (Tutorual.IsActive) {
                Tutorual.Instance.NextPhase();
            }
        }
    }

    /// <summary>
    /// isback reverses the direction, used when undoing a move. Random.Range with int bounds
    /// excludes 3, so the sound is "Rotate1" or "Rotate2".
    /// </summary>
    public void Rotate(bool isback = false)
    {
        ASound.PlayEffect("Rotate" + UnityEngine.Random.Range(1, 3), 1f);

        DoRotate(isback);
        if (Type == BattleItemType.TowerX) {
            TowerY.DoRotate(isback);
        }
        if (Type == BattleItemType.TowerY) {
            TowerX.DoRotate(isback);
        }
    }

    /// <summary>
    /// Ring i (1..Radius) is walked as four sides of length 2i to link its boxes into a Prev/Next
    /// loop in the turn direction. Each offset (i, j) is then paired with (j, -i), for example (1,
    /// 0) with (0, -1), and colours are saved toward the turn direction. Movement starts only after
    /// every target is saved, so no box reads a colour that has already moved.
    /// </summary>
    private void DoRotate(bool isback)
    {
        var boxes = Battle.Instance.Boxes;
        bool forward = Forward;
        if (isback) {
            forward = !forward;
        }
        for (int i = 1; i <= Radius; i++)
        {
            // For Cross towers ring 2 runs opposite to ring 1.
            if (Cross && i == 2 ? !forward : forward)
            {
                UpdateLine(1, 0, x - i, y + i, i + i);
                UpdateLine(0, -1, x + i, y + i, i + i);
                UpdateLine(-1, 0, x + i, y - i, i + i);
                UpdateLine(0, 1, x - i, y - i, i + i);
            }
            else
            {
                UpdateLine(1, 0, x - i, y - i, i + i);
                UpdateLine(0, -1, x - i, y + i, i + i);
                UpdateLine(-1, 0, x + i, y + i, i + i);
                UpdateLine(0, 1, x + i, y - i, i + i);
            }
        }
        for (int i = -Radius; i <= Radius; i++)
        {
            for (int j = -Radius; j <= Radius; j++)
            {
                if (boxes[x + i, y + j] is Box)
                {
                    var p = boxes[x + i, y + j] as Box;
                    var n = boxes[x + j, y - i] as Box;
                    // An offset with any coordinate of ±2 lies on ring 2, matching the Cross rule
                    // used when linking lines.
                    if (Cross && (i == 2 || j == 2 || i == -2 || j == -2) ? !forward : forward)
                    {
                        n.SaveColorsForMove(p);
                    }
                    else {
                        p.SaveColorsForMove(n);
                    }
                }
            }
        }
        for (int i = -Radius; i <= Radius; i++)
        {
            for (int j = -Radius; j <= Radius; j++)
            {
                if (boxes[x + i, y + j] is Box)
                {
                    (boxes[x + i, y + j] as Box).MoveBox();
                }
            }
        }
    }

    /// <summary>
    /// Links d+1 boxes from (sx, sy) stepping by (dx, dy); every cell on the path must hold a Box.
    /// </summary>
    private void UpdateLine(int dx, int dy, int sx, int sy, int d)
    {
        var boxes = Battle.Instance.Boxes;

        var b1 = boxes[sx, sy] as Box;
        for (int i = 1; i <= d; i++)
        {
            var b2 = boxes[sx + i * dx, sy + i * dy] as Box;
            b2.Prev = b1;
            b1.Next = b2;
            b1 = b2;
        }
    }

    /// <summary>
    /// Wraps an offset across the square's edge: with Radius 1, 1 maps to -1, -1 maps to 1 and 0
    /// stays 0.
    /// </summary>
    private int GetIndex(int i)
    {
        if (i >= Radius)
        {
            return -Radius + (i - Radius);
        }
        if (i <= -Radius)
        {
            return Radius + (i + Radius);
        }
        return i;
    }

    public void GeneratorRotate(bool isback = false)
    {
        DoGeneratorRotate(isback);
        if (Type == BattleItemType.TowerX)
        {
            TowerY.DoGeneratorRotate(isback);
        }
        if (Type == BattleItemType.TowerY)
        {
            TowerX.DoGeneratorRotate(isback);
        }
    }


    /// <summary>
    /// Pairs offset (i, j) with (-j, i) and copies StartColorIndex values directly, without
    /// animation. The first pass reads only StartColorIndex and the second copies the resulting
    /// ColorIndex into it, so every read sees the colours from before the turn.
    /// </summary>
    private void DoGeneratorRotate(bool isback)
    {
        var boxes = Battle.Instance.Boxes;
        bool forward = Forward;
        if (isback) {
            forward = !forward;
        }
        for (int i = -Radius; i <= Radius; i++)
        {
            for (int j = -Radius; j <= Radius; j++)
            {
                if (boxes[x + i, y + j] is Box)
                {
                    var p = boxes[x + i, y + j] as Box;
                    var n = boxes[x - j, y + i] as Box;
                    if (Cross && (i == 2 || j == 2 || i == -2 || j == -2) ? !forward : forward)
                    {
                        n.SetColor(p.StartColorIndex);
                    }
                    else
                    {
                        p.SetColor(n.StartColorIndex);
                    }
                }
            }
        }
        for (int i = -Radius; i <= Radius; i++)
        {
            for (int j = -Radius; j <= Radius; j++)
            {
                if (boxes[x + i, y + j] is Box)
                {
                    (boxes[x + i, y + j] as Box).StartColorIndex = (boxes[x + i, y + j] as Box).ColorIndex;
                }
            }
        }
    }

    public void PlayHelp(float delay = 0)
    {
        Rotate();

        ActiveAnimation.Play(Anim, HELP_ANIM, AnimationOrTween.Direction.Forward);
    }

    private void PlayHelpProcess1()
    {
        Animated = true;
        ActiveAnimation.Play(Anim, HELP_ANIM, AnimationOrTween.Direction.Reverse).onFinished.Add(_onHideEvent);
    }

    private void PlayHelpProcess2()
    {
        ActiveAnimation.Play(Anim, HELP_ANIM, AnimationOrTween.Direction.Forward).onFinished.Add(_onShowEvent);
    }

    private void PlayHelpProcess3()
    {
        Animated = false;
    }

    /// <summary>
    /// In the editor a 145×145 trigger collider replaces the tower's own collider; DisableEditor
    /// destroys it and turns the original collider back on.
    /// </summary>
    public override void InitEditor()
    {
        Collider = gameObject.AddComponent<BoxCollider>();
        Collider.size = new Vector3(145, 145, 0.1f);
        Collider.isTrigger = true;
        TowerCollider.enabled = false;
    }

    public override void DisableEditor() 
    {
        Destroy(Collider);
        Collider = null;
        TowerCollider.enabled = true;
    }

    /// <summary>
    /// Squared grid distance with no square root, e.g. from (2, 3) to (5, 7) it is 9 + 16 = 25.
    /// </summary>
    public float DistanceTo(int tx, int ty)
    {
        return (tx - x) * (tx - x) + (ty - y) * (ty - y);
    }

    /// <summary>
    /// True if any box in the tower's square has start colour 0.
    /// </summary>
    public bool ThereArePathBox()
    {
        var boxes = Battle.Instance.Boxes;
        for (int i = -Radius; i <= Radius; i++)
        {
            for (int j = -Radius; j <= Radius; j++)
            {
                if (boxes[x + i, y + j] is Box && (boxes[x + i, y + j] as Box).StartColorIndex == 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// TowerX and TowerY share one sprite, with TowerY mirrored; other types leave the sprite
    /// unchanged.
    /// </summary>
    public void SetTowerImage(BattleItemType type) 
    {
        switch (type) {
        case BattleItemType.Tower:
            Sprite.spriteName = "tower";
            Sprite.flip = UIBasicSprite.Flip.Nothing;
            break;
        case BattleItemType.TowerBig:
            Sprite.spriteName = "tower_two";
            Sprite.flip = UIBasicSprite.Flip.Nothing;
            break;
        case BattleItemType.TowerX:
            Sprite.spriteName = "tower_big";
            Sprite.flip = UIBasicSprite.Flip.Nothing;
            break;
        case BattleItemType.TowerY:
            Sprite.spriteName = "tower_big";
            Sprite.flip = UIBasicSprite.Flip.Horizontally;
            break;
        case BattleItemType.TowerCross:
            Sprite.spriteName = "tower_cross";
            Sprite.flip = UIBasicSprite.Flip.Nothing;
            break;
        }
    }
}
