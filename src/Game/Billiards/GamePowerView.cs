/*
 * Drives a shot-power slider. While it is the local player's round, each change shows the value
 * scaled by maxPowerValue on a label and broadcasts Adjust_Shoot_Power with the raw 0–1 value.
 * Releasing a nonzero slider broadcasts Play_Shoot_Ball with that value and resets the slider to
 * zero. On another player's round, a release only zeroes it.
 */
using UnityEngine;
using Framework;
using Game.Engine;

namespace Game.Billiards
{
    public class GamePowerView : Framework.View
    {
        private UILabel lbPowerValue;
        private UISlider powerSlider;
        /// <summary>
        /// Used only for the label: a slider at 0.456 with the default 100 shows "45", because the
        /// product is cast to int.
        /// </summary>
        public int maxPowerValue = 100;

        private void Start()
        {
            lbPowerValue = base.GetComponentInChildren<UILabel>();
            powerSlider = base.GetComponentInChildren<UISlider>();

            powerSlider.onDragFinished += OnPowerFinished;
            powerSlider.onChange.Add(new EventDelegate(OnPowerChanged));

            Extension.SetVisible(lbPowerValue.gameObject, false);
        }

        private void OnPowerChanged()
        {
            if (!ballMgr.IsSelfRound()) return;
            // The label is hidden at zero and shown for any positive value.
            if (powerSlider.value > 0)
            {
                Extension.SetVisible(lbPowerValue.gameObject, true);
            }
            else
            {
                Extension.SetVisible(lbPowerValue.gameObject, false);
            }
            lbPowerValue.text = ((int)(powerSlider.value * maxPowerValue)).ToString();
            
            messager.Broadcast("Adjust_Shoot_Power", powerSlider.value);
        }

        private void OnPowerFinished()
        {
            if (!ballMgr.IsSelfRound())
            {
                powerSlider.value = 0;
                return;
            }
            Extension.SetVisible(lbPowerValue.gameObject, false);

            // Releasing at zero sends no shot.
            if (powerSlider.value == 0)
            {
                return;
            }

            messager.Broadcast("Play_Shoot_Ball", powerSlider.value);

            //完成拉动则重置  
            powerSlider.value = 0;
        }

        private double GetPower()
        {
            return Engine.Collision.BASIC_POWER + ballMgr.usingCuePower;
        }
    }
}
