/*
 * Makes the player a gun holder that aims by sweeping its yaw back and forth between two limits
 * until a click fires once, then hands the shot to the base class. A click or death turns control
 * off. Shooting stops all of the component's coroutines, which ends the sweep.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Com.LorraRel.HitGun
{
    public class Player : GunHolder
    {
        public bool isControllable;
        public float aimAngle;
        public string playerName;

        public override void TakeDamage(float damageAmount, bool wasPerfect = false)
        {
            base.TakeDamage(damageAmount, wasPerfect);
        }

        protected override void Die(bool wasPerfect)
        {
            // Input and colliders are turned off before the base death logic runs, and GameManager
            // is told last.
            this.isControllable = false;
            this._thisColliders.SetActive(false);
            base.Die(wasPerfect);
            this._thisAnimator.SetBool("isAlive", this.isAlive);
            GameManager.Instance.OnPlayerDeath();
        }

        public void OnDeathAnim()
        {
            gameObject.SetActive(false);
        }

        public override void CreateGun()
        {
            base.CreateGun();
            // Writes to PlayerPrefs only when the gun differs from the saved one.
            if (SaveManager.Instance.lastSelectedGun != this.gun.gunName)
            {
                SaveManager.Instance.lastSelectedGun = this.gun.gunName;
            }
        }

        private void Update()
        {
            if (!this.isControllable)
            {
                return;
            }
            if (Input.GetMouseButtonDown(0))
            {
                // Cleared before shooting, so one click gives one shot until something sets
                // control again.
                this.isControllable = false;
                this.Shoot(null);
            }
        }

        /// <summary>
        /// Matches the pose the aim sweep starts from when standAngle equals this yaw: a left hand
        /// with aimAngle 50 at stand 90 gets 120, the top of its 70 to 120 range.
        /// </summary>
        public Quaternion GetStartRotation(Quaternion standRotation)
        {
            if (this.currentHand == HandType.Left)
            {
                return Quaternion.Euler(0f, standRotation.eulerAngles.y + this.aimAngle * 0.6f, 0f);
            }
            return Quaternion.Euler(0f, standRotation.eulerAngles.y + this.aimAngle * 0.4f, 0f);
        }

        public void Aim(float standAngle)
        {
            // The animator is off so it cannot override the rotation set each frame.
            this._thisAnimator.enabled = false;
            float minAngle, maxAngle;
            if (this.currentHand == HandType.Left)
            {
                minAngle = standAngle - this.aimAngle * 0.4f;
                maxAngle = standAngle + this.aimAngle * 0.6f;
            }
            else
            {
                minAngle = standAngle - this.aimAngle * 0.6f;
                maxAngle = standAngle + this.aimAngle * 0.4f;
            }
            this.StartCoroutine(this.AimCoroutine(minAngle, maxAngle));
        }

        private IEnumerator AimCoroutine(float minAngle, float maxAngle)
        {
            float currentY = maxAngle;
            this.transform.rotation = Quaternion.Euler(0f, currentY, 0f);
            this.gun.CreateAim();
            // Begins moving upward, so the first frame clamps at maxAngle and turns the sweep
            // downward.
            float sign = 1f;
            while(true)
            {
                currentY += this.rotationSpeed * Time.deltaTime * sign;
                if (currentY < minAngle)
                {
                    sign = 1f;
                    currentY = minAngle;
                }
                else if (currentY > maxAngle)
                {
                    sign = -1f;
                    currentY = maxAngle;
                }
                this.transform.rotation = Quaternion.Euler(0f, currentY, 0f);
                this.gun.UpdateAim();
                yield return null;
            }
        }

        public override void Shoot(Action callBack = null)
        {
            // Stops every coroutine on this component, not only the aim sweep.
            this.StopAllCoroutines();
            base.Shoot(callBack);
        }
    }
}
