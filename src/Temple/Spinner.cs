using UnityEngine;

namespace Temple
{
    /// <summary>
    /// A busy indicator that turns while it is shown.
    /// </summary>
    public class Spinner : MonoBehaviour
    {
        /// <summary>
        /// Clockwise, in degrees a second.
        /// </summary>
        private const float _degreesPerSecond = 360f;

        private void Update()
        {
            transform.Rotate(new Vector3(0f, 0f, -_degreesPerSecond * Time.deltaTime));
        }
    }
}
