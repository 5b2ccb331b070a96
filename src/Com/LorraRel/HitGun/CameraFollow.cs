/*
 * Keeps a camera rig centered above its active targets and resizes the orthographic child camera
 * so all of them fit, smoothing both each FixedUpdate. FindAveragePosition writes
 * m_DesiredPosition, and FindRequiredSize reads it, so FindAveragePosition must run first.
 * SetStartPositionAndSize uses the same two steps but applies the results at once, without
 * damping.
 */
using UnityEngine;

namespace Com.LorraRel.HitGun
{
    public class CameraFollow : MonoBehaviour
    {
        public Transform[] m_Targets;
        [SerializeField] private float _xOffset = -10;
        [SerializeField] private float _constantY = 60;
        public float m_DampTime = 0.2f;
        public float m_ScreenEdgeBuffer = 4f;
        public float m_MinSize = 6.5f;


        private Camera m_Camera;
        private float m_ZoomSpeed;
        private Vector3 m_MoveVelocity;
        private Vector3 m_DesiredPosition;


        private void Awake()
        {
            m_Camera = GetComponentInChildren<Camera>();
        }

        private void FixedUpdate()
        {
            Move();
            Zoom();
        }


        private void Move()
        {
            FindAveragePosition();
            transform.position = Vector3.SmoothDamp(transform.position, m_DesiredPosition, ref m_MoveVelocity, m_DampTime);
        }


        private void FindAveragePosition()
        {
            Vector3 averagePos = new Vector3();
            int numTargets = 0;

            for (int i = 0; i < m_Targets.Length; i++)
            {
                // Null or inactive targets are skipped, both in the average and in the size
                // calculation.
                if (m_Targets[i] == null || !m_Targets[i].gameObject.activeSelf)
                    continue;

                averagePos += m_Targets[i].position;
                numTargets++;
            }

            // If no target is active, averagePos stays at zero, and the desired position becomes
            // (_xOffset, _constantY, 0).
            if (numTargets > 0)
                averagePos /= numTargets;

            // The height is fixed and x is shifted after averaging, so only the targets' x and z
            // positions move the rig.
            averagePos.y = _constantY;
            averagePos.x += _xOffset;
            m_DesiredPosition = averagePos;
        }


        private void Zoom()
        {
            float requiredSize = FindRequiredSize();
            m_Camera.orthographicSize = Mathf.SmoothDamp(m_Camera.orthographicSize, requiredSize, ref m_ZoomSpeed, m_DampTime);
        }


        private float FindRequiredSize()
        {
            // Measurements are taken in the rig's local space, so local x and y match the camera's
            // screen axes.
            Vector3 desiredLocalPos = transform.InverseTransformPoint(m_DesiredPosition);
            float size = 0f;

            for (int i = 0; i < m_Targets.Length; i++)
            {
                if (m_Targets[i] == null || !m_Targets[i].gameObject.activeSelf)
                    continue;

                // Each target is lifted to _constantY so that its height does not change the
                // computed size.
                Vector3 targetLocalPos = transform.InverseTransformPoint(new Vector3(m_Targets[i].position.x, _constantY, m_Targets[i].position.z));
                Vector3 desiredPosToTarget = targetLocalPos - desiredLocalPos;

                size = Mathf.Max(size, Mathf.Abs(desiredPosToTarget.y));
                // orthographicSize is half the view height, so a horizontal offset is divided by
                // aspect; with an offset of 10 and aspect 2, the size is 5.
                size = Mathf.Max(size, Mathf.Abs(desiredPosToTarget.x) / m_Camera.aspect);
            }

            // The buffer is added before the minimum is applied; a largest offset of 1 gives 5,
            // which is then raised to 6.5.
            size += m_ScreenEdgeBuffer;
            size = Mathf.Max(size, m_MinSize);

            return size;
        }

        public void SetStartPositionAndSize()
        {
            FindAveragePosition();
            transform.position = m_DesiredPosition;
            m_Camera.orthographicSize = FindRequiredSize();
        }

    }
}
