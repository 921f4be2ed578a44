/*
 * A coloured cell of the board, with its slide animation. SetColor maps a colour index to a sprite
 * name from Battle.Instance.Colors, where -1 means disabled, and StartColorIndex is what ResetGame
 * restores. SaveColorsForMove sets up a slide by recording positions along the Next chain from a
 * source box. MoveBox starts the slide, and Update moves the sprite one recorded segment at a time
 * until it ends back at the box's own position.
 */
using System;
using UnityEngine;

public class Box : BattleItem
{
    /// <summary>
    /// Null when the selected item is a tower, since the as cast fails.
    /// </summary>
    public static Box Selected { get { return BattleItem.Selected as Box; } }

    public const string REPLACE_COLOR_ANIM = "ShowBox";

    public int StartColorIndex = 0;
    public int ColorIndex = 0;

    private bool _isDisable = false;

    public bool IsDisable
    {
        get { return _isDisable; }
        set
        {
            // Disabling sets ColorIndex to -1 so searches skip the box. Enabling leaves ColorIndex
            // for SetColor to assign.
            _isDisable = value;
            Sprite.SetActive(!value);
            if (value)
                ColorIndex = -1;
        }
    }

    private Transform _sprite;
    private Transform _box;
    private Vector3 _position;

    /// <summary>
    /// Search mark compared with Battle's _findIndex; a box holding the current value has already
    /// been visited.
    /// </summary>
    public int FindIndex;

    [NonSerialized]
    public Box Next;
    [NonSerialized]
    public Box Prev;

    public void ResetBox()
    {
        _sprite.localPosition = Vector3.zero;
        Animated = false;
        // A _moveTime of 1 is the idle value that DoMove skips.
        _moveTime = 1;
        _index = -1;
    }

    public void Awake()
    {
        _box = transform;
        _sprite = Sprite.transform;
    }

    public void OnEnable()
    {
        _position = _box.localPosition;
        _box.localScale = Vector3.one;
        _moveTime = 1;
    }

    public void SetColor(int index)
    {
        if (index == -1)
        {
            IsDisable = true;
            return;
        }

        IsDisable = false;
        Sprite.spriteName = Battle.Instance.Colors[index];
        ColorIndex = index;
    }

    public void SetColorStart(int index)
    {
        StartColorIndex = index;
        SetColor(index);
    }

    public void AnimPath(float delay)
    {
        if (delay == 0)
            DoAnimPath();
        else
            Invoke("DoAnimPath", delay);
    }

    void DoAnimPath()
    {
        ActiveAnimation.Play(Anim, "AnimPath");
    }

    private void Update()
    {
        DoMove();
    }

    private void DoMove()
    {
        if (_moveTime != 1)
        {
            _moveTime += Time.deltaTime * MoveSpeed;
            // Time past 1 moves on to the next segment, carrying the excess. After the last
            // segment the sprite snaps to its end, which is zero offset, and the box stops
            // animating.
            if (_moveTime >= 1)
                if (!DoMoveBox())
                {
                    _sprite.localPosition = _moveEnd;
                    _moveTime = 1;
                    Animated = false;
                    return;
                }

            _sprite.localPosition = Vector3.Lerp(_moveStart, _moveEnd, _moveTime);
        }
    }

    private void DoChangeColor()
    {
        if (_index < 0)
        {
            Animated = false;
            Sprite.transform.localPosition = Vector3.zero;
        }
        else
        {
            DoMoveBox();
        }
    }

    #region Move Animations
    string _direction;
    int _color;

    private int _index = 0;

    float _moveTime = 0;
    Vector3 _moveStart, _moveEnd;

    public void MoveBox()
    {
        _direction = "MoveToLeft";
        Animated = true;

        int dx = Prev.x - x;
        int dy = Prev.y - y;

        if (dx > 0)
            _direction = "MoveToLeft";
        else
            if (dx < 0)
            _direction = "MoveToRight";
        else
                if (dy > 0)
            _direction = "MoveToBottom";
        else
                    if (dy < 0)
            _direction = "MoveToTop";

        // The box takes the source colour at the start, and its sprite starts at the source's
        // offset.
        SetColor(_color);

        _index = 0;
        _moveTime = 0;

        DoMoveBox();

        _sprite.localPosition = _moveStart;
    }

    public bool Deb = false;

    int _counter = 0;
    private System.Collections.Generic.List<Vector3> _moves = new System.Collections.Generic.List<Vector3>();
    public float MoveSpeed = 1;

    public void SaveColorsForMove(Box from)
    {
        _moves.Clear();
        _counter = 0;
        _color = from.ColorIndex;

        _position = _box.localPosition;

        MoveSpeed = 1;

        // Follows Next until it reaches this box, giving up after 1000 links.
        while (from != this)
        {
            _moves.Add(from._box.localPosition);

            from = from.Next;
            _counter++;
            if (_counter > 1000)
            {
                Debug.LogWarning("BREAK!!!!!!!!");
                return;
            }
        }

        _moves.Add(_position);
        // Speed grows with the segment count, so the whole slide takes about 1 / 3.5 s whatever
        // its length. With 4 segments, MoveSpeed is 14 and each segment lasts about 0.07 s.
        MoveSpeed = _counter * 3.5f;
    }

    private bool DoMoveBox()
    {
        _index++;

        if (_index >= _moves.Count)
            return false;

        if (_moveTime >= 1)
            _moveTime -= 1;

        // Segment ends are stored relative to this box's position, since they move the sprite
        // inside it; the last recorded point is the box itself.
        _moveStart = _moves[_index - 1] - _position;
        _moveEnd = _moves[_index] - _position;

        return true;
    }

    #endregion

}
