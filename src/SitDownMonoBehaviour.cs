/*
 * Slides a seat display from a start position to an end position while fading its head button,
 * name, chip icon, chip text and gift button. StartSitdown activates the object, applies the start
 * opacity and position, and fixes the step per frame. From then on, LateUpdate advances a progress
 * value from 0 by that step, lerps the position and opacity from it, and stops once progress
 * reaches 1.05. It deactivates the object only if the display has faded out.
 */
using UnityEngine;
using UnityEngine.UI;
public class SitDownMonoBehaviour : MonoBehaviour
{

    private Vector3 startPos;
    private Vector3 endPos;
    private float startOpacity;
    private float endOpacity;
    private float fTotalTimes;
    private float fDeltaTimes;
    private float fPadding;
    private bool bIsOpenMove = false;
    private Material Opacity;

    public Button m_headBtn;
    public Text m_name;
    public Image m_chipIcon;
    public Text m_chips;
    public Button m_giftBtn;

	// Use this for initialization
	void Start () {
	        
	}
    void LateUpdate()
    {
        if (!bIsOpenMove)
        {
            return;
        }
        // Progress grows by a fixed amount each frame, not by the actual frame time.
        fDeltaTimes += fPadding;
        base.gameObject.transform.position = new Vector3(
           Mathf.Lerp(startPos.x, endPos.x, fDeltaTimes),
           Mathf.Lerp(startPos.y, endPos.y, fDeltaTimes),
           Mathf.Lerp(startPos.z, endPos.z, fDeltaTimes));
        float opacity = 0;
        // Only the direction between the two opacities is used. A fade always runs from 0 to 1 or
        // from 1 to 0, so 0.2 to 0.8 still fades from 0 to 1.
        if (endOpacity > startOpacity)
        {
            opacity = Mathf.Lerp(0f, 1f, fDeltaTimes);
        }
        else {
            opacity = Mathf.Lerp(1f, 0f, fDeltaTimes);
        }
        updateOpacity(opacity);
        // Lerp clamps values above 1, so frames between progress 1 and 1.05 keep the end values;
        // with a step of about 0.033 that is about two extra frames.
        if (fDeltaTimes >= 1.05f)
        {
            // Only a fade-out, which ends at opacity 0, hides the object. A fade-in leaves it
            // active.
            if (opacity <= 0) { 
                base.gameObject.SetActive(false);
            }
            bIsOpenMove = false;
        }
    }

    /// <summary>
    /// Sets only the alpha of each assigned graphic and keeps its RGB. Null references are skipped,
    /// and the Image components on the buttons are looked up on every call.
    /// </summary>
    private void updateOpacity(float opacity) {
        if (m_headBtn != null)
        {
            Color tempColor = m_headBtn.GetComponent<Image>().color;
            tempColor.a = opacity;
            m_headBtn.GetComponent<Image>().color = tempColor;
        }
        if (m_name != null) {
            Color tempColor = m_name.color;
            tempColor.a = opacity;
            m_name.color = tempColor;
        }
        if (m_chipIcon != null) {
            Color tempColor = m_chipIcon.color;
            tempColor.a = opacity;
            m_chipIcon.color = tempColor;
        }
        if (m_chips != null) {
            Color tempColor = m_chips.color;
            tempColor.a = opacity;
            m_chips.color = tempColor;
        }
        if (m_giftBtn != null)
        {
            Color tempColor = m_giftBtn.GetComponent<Image>().color;
            tempColor.a = opacity;
            m_giftBtn.GetComponent<Image>().color = tempColor;
        }
    }

    public void StartSitdown(Vector3 startP, Vector3 endP, float startOp, float endOp, float fTimes) {
        base.gameObject.SetActive(true);
        updateOpacity(startOp);
        base.transform.position = startP;
        startPos = startP;
        endPos = endP;
        startOpacity = startOp;
        endOpacity = endOp;
        fTotalTimes = fTimes;
        // The step per frame is fixed from this frame's deltaTime, so later frame-rate changes
        // shift the real duration. At 60 fps with fTimes = 0.5, this gives (1 / 0.5) * (1/60),
        // about 0.033 per frame.
        fPadding = (1f/fTotalTimes) * Time.deltaTime;
        fDeltaTimes = 0.0f;
        bIsOpenMove = true;
    }
}
