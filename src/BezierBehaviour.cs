/*
 * Moves its GameObject along a quadratic or cubic Bézier curve over a given time, tumbling it as
 * it goes, then runs an optional callback and destroys the object. StartBezier stores the points
 * and the duration. Update then advances a 0–1 progress value each frame and evaluates one of the
 * two static curve functions, choosing the cubic one only when a second control point is set.
 */
using UnityEngine;

public class BezierBehaviour : MonoBehaviour
{
    private Vector3 m_startPosition = Vector3.zero;
    private Vector3 m_endPosition = Vector3.zero;
    private Vector3 m_firstPosition = Vector3.zero;
    /// <summary>
    /// Vector3.zero marks the quadratic case, so a cubic curve whose second control point is
    /// exactly the origin is drawn as quadratic.
    /// </summary>
    private Vector3 m_secondPosition;

    private float m_fTimes;
    private float m_fDelta;
    private bool m_bIsStart;

    void Start () {
	
	}

    void Update()
    {
        if (m_bIsStart)
        {
            // 时间增量
            float fTime = Time.deltaTime / m_fTimes;

            // The position uses the progress from before this frame's increment, so the first
            // frame places the object at t = 0.
            if (m_secondPosition == Vector3.zero)
            {
                // 0-1，根据时间，改变当前位置
                gameObject.transform.position
                = BezierCurve(
                   m_startPosition,
                   m_firstPosition,
                   m_endPosition,
                   m_fDelta
                   );
            }
            else
            {
                // 0-1，根据时间，改变当前位置
                gameObject.transform.position
                = BezierCurve(
                    m_startPosition,
                    m_firstPosition,
                    m_secondPosition,
                    m_endPosition,
                    m_fDelta
                    );
            }

            // Each axis turns by a random whole number of degrees (0–2, 0–3 or 0–4) multiplied by
            // the duration, added every frame without scaling by frame time.
            gameObject.transform.Rotate(new Vector3(Random.Range(0, 3), Random.Range(0, 4), Random.Range(0, 5)) * m_fTimes); //addRotate

            // 当前时间
            m_fDelta += fTime;
            if (m_fDelta >= 1)
            {
                if (this.callback != null)
                {
                    // The callback runs while the object still exists, before it is destroyed
                    // below.
                    this.callback();
                }

                // 飞行器停止
                m_fTimes = 0;
                m_fDelta = 0;
                m_bIsStart = false;
                this.callback = null;
                Destroy(gameObject);
            }

        }
    }

    public delegate void finishCallback();

    private finishCallback callback;

    /// <summary>
    /// 开始贝塞尔曲线运动
    /// </summary>
    /// <param name="fTimes">飞行器的运动时间</param>
    /// <param name="startP">起始点</param>
    /// <param name="endP">目标点</param>
    /// <param name="firstP">控制点1</param>
    /// <param name="secP">控制点2</param>
    public void StartBezier(float fTimes, Vector3 startP, Vector3 endP, Vector3 firstP, Vector4 secP, finishCallback cb = null)
    {
        gameObject.transform.position = startP;

        m_startPosition = startP;
        m_firstPosition = firstP;
        // secP is a Vector4, and only its x, y and z are kept.
        m_secondPosition = secP;
        m_endPosition = endP;

        m_fTimes = fTimes;
        m_fDelta = 0;
        m_bIsStart = true;
        callback = cb;
    }

    /// <summary>
    /// 开始贝塞尔曲线运动
    /// </summary>
    /// <param name="fTimes">飞行器的运动时间</param>
    /// <param name="startP">起始点</param>
    /// <param name="endP">目标点</param>
    /// <param name="firstP">控制点1</param>
    public void StartBezier(float fTimes, Vector3 startP, Vector3 endP, Vector3 firstP, finishCallback cb = null)
    {
        // 设置初始位置
        gameObject.transform.position = startP;

        m_startPosition = startP;
        m_firstPosition = firstP;
        m_secondPosition = Vector3.zero;
        m_endPosition = endP;

        m_fTimes = fTimes;
        // Unlike the cubic overload, m_fDelta is not reset here, so calling this during a flight
        // keeps the current progress.
        callback = cb;
        m_bIsStart = true;
    }

    public static Vector3 BezierCurve(Vector3 P0, Vector3 P1, Vector3 P2, Vector3 P3, float t)
    {
        Vector3 result = Vector3.zero;

        // These are the cubic weights. At t = 0.5 they give 0.125, 0.375, 0.375 and 0.125 once the
        // middle two are tripled.
        float f1_t = (1 - t) * (1 - t) * (1 - t);
        float f2_t = (1 - t) * (1 - t) * t;
        float f3_t = t * t * (1 - t);
        float f4_t = t * t * t;

        result = P0 * f1_t + 3 * f2_t * P1 + 3 * f3_t * P2 + P3 * f4_t;

        return result;
    }

    public static Vector3 BezierCurve(Vector3 P0, Vector3 P1, Vector3 P2, float t)
    {
        Vector3 result = Vector3.zero;

        // These are the quadratic weights. At t = 0.5 they give 0.25, 0.5 and 0.25 once the middle
        // one is doubled.
        float f1_t = (1 - t) * (1 - t);
        float f2_t = t * (1 - t);
        float f3_t = t * t;

        result = P0 * f1_t + 2 * f2_t * P1 + f3_t * P2;

        return result;
    }
}
