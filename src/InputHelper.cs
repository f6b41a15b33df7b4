using UnityEngine;

/// <summary>
/// Mouse state as one button index: the lowest of the left (0), right (1) and middle (2)
/// buttons in that state this frame, or -1 when none is.
/// </summary>
public static class InputHelper
{
    private const int ButtonCount = 3;

    public static int GetMouseButton()
    {
        for (int i = 0; i < ButtonCount; i++)
        {
            if (Input.GetMouseButton(i)) return i;
        }
        return -1;
    }

    public static int GetMouseButtonDown()
    {
        for (int i = 0; i < ButtonCount; i++)
        {
            if (Input.GetMouseButtonDown(i)) return i;
        }
        return -1;
    }

    public static int GetMouseButtonUp()
    {
        for (int i = 0; i < ButtonCount; i++)
        {
            if (Input.GetMouseButtonUp(i)) return i;
        }
        return -1;
    }
}
