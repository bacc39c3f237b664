/*
 * Keeps changing the playback speed of the DOTweenPath on this object: after a random wait within
 * intervalTimeRange, it sets the tween's timeScale to a random value from speedRange.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace SyvoNo.Triglav
{
	public class DoTweenPathSpeedChanger : MonoBehaviour
	{
		public MinMaxFloat intervalTimeRange;
		public MinMaxFloat speedRange;
        public bool isDigitalSpeed;
        private DOTweenPath path;

        private void Start()
        {
	        this.path = this.GetComponent<DOTweenPath>();
	        this.StartCoroutine(changeSpeedLoop());
        }

        private IEnumerator changeSpeedLoop()
        {
            // The loop stops only when path is null.
            while (this.path != null)
            {
                yield return new WaitForSeconds(Random.Range(this.intervalTimeRange.min, this.intervalTimeRange.max));
                // Digital mode picks a whole number. The int overload of Random.Range excludes its
                // max, so the +1 makes max reachable: a range of 1 to 3 gives 1, 2 or 3.
                var speed = this.isDigitalSpeed ? Random.Range((int)this.speedRange.min, (int)this.speedRange.max + 1) : Random.Range(this.speedRange.min, this.speedRange.max);
                this.path.tween.timeScale = speed;
            }
        }
	}
}
