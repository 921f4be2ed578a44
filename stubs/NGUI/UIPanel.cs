// Stand-in for NGUI's UIPanel, UIGrid and UICamera: screen size, grid layout and the UI camera.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public Vector2 GetWindowSize()
    {
        return new Vector2(Screen.width, Screen.height);
    }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    // 0 puts every child on one line.
    public int maxPerLine = 0;

    public void Reposition()
    {
        int perLine = maxPerLine > 0 ? maxPerLine : int.MaxValue;
        int i = 0;
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf)
            {
                child.localPosition = new Vector3(i % perLine * cellWidth, -(i / perLine) * cellHeight, 0f);
                i++;
            }
        }
    }
}

public class UICamera : MonoBehaviour
{
    private static Camera mCamera;

    public static Camera currentCamera
    {
        get
        {
            if (mCamera == null)
                mCamera = new GameObject("UICamera").AddComponent<Camera>();
            return mCamera;
        }
    }
}
