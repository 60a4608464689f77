/*
 * Keeps a wing plane's model beside its owner. The model lies in the owner's layer; every frame
 * it closes part of the gap to its point under the owner's model (Model/WingPlane/<n>), found by
 * composing the local transforms up to that layer, and takes the point's heading, except while
 * the owner plays its turn animation (isTurn). Close hides it (owner down); Reset shows it on the
 * point again (owner back).
 */
using System;
using UnityEngine;

namespace LANVAZA
{
    public class WingPlaneFollowController : MonoBehaviour
    {
        // Share of the gap closed per second
        private const float FollowRate = 8f;

        public bool isTurn;

        private Transform targetPoint;

        // The wing plane and its owner are reached through targetPoint
        public void Init(Transform targetPoint, BattleWingPlane wingPlane, Aircraft owner)
        {
            this.targetPoint = targetPoint;
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        public void Reset()
        {
            gameObject.SetActive(true);
            Follow(1f);
        }

        private void Update()
        {
            Follow(Mathf.Min(1f, Time.deltaTime * FollowRate));
        }

        // Moves the share t of the way to the point
        private void Follow(float t)
        {
            Vector3 position = Vector3.zero;
            float angle = 0f;
            Transform point = targetPoint;
            for (; point != null && point != transform.parent; point = point.parent)
            {
                double radians = point.localEulerAngles.z * Math.PI / 180.0;
                float x = position.x * point.localScale.x, y = position.y * point.localScale.y;
                position = point.localPosition + new Vector3((float)(x * Math.Cos(radians) - y * Math.Sin(radians)), (float)(x * Math.Sin(radians) + y * Math.Cos(radians)), 0f);
                angle += point.localEulerAngles.z;
            }
            if (point == null)
            {
                return;
            }
            transform.localPosition += (position - transform.localPosition) * t;
            if (!isTurn)
            {
                transform.localEulerAngles = new Vector3(0f, 0f, angle);
            }
        }
    }
}
