/*
 * Rotates its object around m_rotationPoint on the world vertical axis, by the given delta scaled
 * by m_rotationSpeed (default 0.2).
 */
using UnityEngine;

namespace JengaDemolish.Core.GamePlay
{
    public class AroundPointHorizontalAxisObjectRotator : MonoBehaviour
    {
        [SerializeField] private Vector3 m_rotationPoint;
        [SerializeField] private float m_rotationSpeed = 0.2f;

        public void MakeRotation(float delta)
        {
            transform.RotateAround(m_rotationPoint, Vector3.up, delta * m_rotationSpeed);
        }
    }
}
