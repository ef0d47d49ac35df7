/*
 * Scales a saved local position by the 2D camera's aspect scale factors, and does so only when the
 * screen aspect ratio changes.
 */
using UnityEngine;

public class tScreenAnchor : MonoBehaviour
{
    public bool m_bAnchorPos = true;

    Vector3 m_initialPos;
    float m_lastAspect;

    void Awake()
    {
        // Starting at zero makes the first Update apply the scaling for any nonzero aspect.
        m_lastAspect = 0;
        m_initialPos = transform.localPosition;
    }

    void Update()
    {
        float aspect = (float)Screen.width / (float)Screen.height;
        if (aspect != m_lastAspect) {
            if (m_bAnchorPos) {
                Camera camera = tGlobals.Get().m_2DCamera;
                CameraAspectScript aspectScript = camera.GetComponent<CameraAspectScript>();
                // Scaling starts from the saved position, so repeated aspect changes don't
                // compound. For example, an initial x of 2 with m_scaleX 1.5 gives 3.
                Vector3 pos = m_initialPos;
                pos.x = pos.x * aspectScript.m_scaleX;
                pos.y = pos.y * aspectScript.m_scaleY;
                transform.localPosition = pos;
            }

            m_lastAspect = aspect;
        }
    }
}
