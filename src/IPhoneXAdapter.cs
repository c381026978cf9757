/*
 * Sizes two images to fill the strips above and below a safe area, then keeps the object across
 * scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class IPhoneXAdapter : MonoBehaviour
{
    public Image TopImage;
    public Image BottomImage;

    /// <summary>
    /// Spans the whole screen, so both strips sized in Start get zero height.
    /// </summary>
    private Rect GetSafeArea()
    {
        // 安全显示区域的左下角坐标
        var x = 0f;
        var y = 0f;
        // 安全显示区域的宽和高

        float width = Screen.width;
        float height = Screen.height;

        return new Rect(x, y, width, height);
    }

    void Start()
    {
        bool isIPhoneX = false;
        // The flag is false, so the component removes itself before any sizing.
        if (!isIPhoneX)
        {
            DestroyImmediate(this);
            return;
        }
        TopImage.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height - GetSafeArea().yMax);
        BottomImage.rectTransform.sizeDelta = new Vector2(Screen.width, GetSafeArea().yMin);


        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {

    }
}
