/*
 * Declares zoom tuning data. ZoomSettings exposes serialized speeds, a squared turret-indication
 * distance, a power value and a Clamper of constraints. ZoomController holds its own parallel set
 * of fields and a coroutine slot.
 */
using System;
using UnityEngine;

namespace RENRELOR
{
    [Serializable]
    public class ZoomSettings
    {
        [SerializeField]
        private float moveSpeed = 500;
        [SerializeField]
        private float fovChangeSpeed = 250;
        [SerializeField]
        private float turretIndicationSqrDistance = 2000;
        [SerializeField]
        private float power = 1000;
        [SerializeField]
        private Clamper constraints = new Clamper(-12, -5, -4);

        public float MoveSpeed { get { return moveSpeed; } }
        public float FOVChangeSpeed { get { return fovChangeSpeed; } }
        public float TurretIndicationSqrDistance { get { return turretIndicationSqrDistance; } }
        public float Power { get { return power; } }
        public Clamper Constraints { get { return constraints; } }
    }
    public class ZoomController
    {
        private Coroutine zoomRoutine;

        [SerializeField]
        private float cameraZoomMoveSpeed = 500;        //скорость смены дистанции для зума камеры
        [SerializeField]
        private float cameraZoomFOVChangeSpeed = 250;   //скорость смены угла зрения камеры в зуме
        [SerializeField]
        private float turretIndicationZoomSqrDist = 2000;   //в зуме в 2 раза быстрее крутим курсор, чтобы быстрее дотянуться до 90 градусов от танка
        [SerializeField]
        private float zoomPower = 100;

        /// <summary>
        /// These defaults differ from ZoomSettings: the constraint's first value is -20 instead of
        /// -12 and its second is -4 instead of -5, and zoomPower is 100 rather than 1000.
        /// </summary>
        [SerializeField]
        private Clamper zoomContstraint = new Clamper(-20, -4.0f, -4);
    }
}
