using UnityEngine;

namespace RENRELOR.NET
{
    public class BaseChecker : ISubscriber
    {
        /// <summary>
        /// Юнит, который наблюдается на пространстве.
        /// </summary>
        private IUnitBehaviour unitBehavior = null;
        /// <summary>
        /// Таймер, время для захвата базы.
        /// </summary>
        private float timer = 0f;
        /// <summary>
        /// База, которая сейчас захватывается.
        /// </summary>
        private TeamBase capturingBase = null;
        /// <summary>
        /// Все базы для проверки.
        /// </summary>
        private TeamBase[] bases;
        /// <summary>
        /// Радиус базы.
        /// </summary>
        private float baseRadius = 20f;
        /// <summary>
        /// Время захвата базы.
        /// </summary>
        private float captureTime = 1f;
        //-------------------------------------------------//
        public BaseChecker(IUnitBehaviour unitBehavior, TeamBase[] bases, float baseRadius, float captureTime)
        {
            this.unitBehavior = unitBehavior;
            this.bases = bases;
            this.baseRadius = baseRadius;
            this.captureTime = captureTime;

            unitBehavior.AddSubscriber(this);
        }

        public IUnitBehaviour Unit { get { return unitBehavior; } }

        public string Description
        {
            get { return "[BaseChecker] " + unitBehavior.Transform.name; }
            set { unitBehavior.Transform.name = value; }   
        }

        /// <summary>
        /// База, за которой следит данный объект.
        /// </summary>
        public TeamBase TeamBase { get { return capturingBase; } }

        /// <summary>
        /// Команда, которой принадлежит юнит. Для удобства добавлен.
        /// </summary>
        public int Team { get { return unitBehavior.Team; } }

        /// <summary>
        /// Время, которое прошло с последней проверки базы.
        /// </summary>
        public float Timer { get { return timer; } }

        /// <summary>
        /// Событие для получения уведомлений из различных источников.
        /// </summary>
        /// <param name="message"> Состояние или уведомление. </param>
        /// <param name="parameters"> Дополнительные параметры. Могут быть не заданы. </param>
        public void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Hit:
                    Damage(StaticContainer.BattleController.GetUnitByPlayerID(parameters.Get<int>(1)));
                    break;

                case Message.CapturedBase:
                    if (unitBehavior.IsMine)
                        unitBehavior.Event(Message.StatisticUpdate, StatisticParameter.Capture, Mathf.Clamp01(Timer / captureTime));
                    break;
            }
        }

        private void CheckBases()
        {
            for (int i = 0; i < bases.Length; i++)
            {
                if (bases[i].Team == unitBehavior.Team)
                    continue;

                if (unitBehavior.Transform == null)
                {
                    Debug.LogErrorFormat("BaseChecker with id '{0}' has null transform!", unitBehavior.OwnerID);
                    continue;
                }

                if (Vector3.Distance(bases[i].transform.position, unitBehavior.Transform.position) < baseRadius)
                {
                    capturingBase = bases[i];
                    return;
                }
            }

            capturingBase = null;
        }

        public void Update()
        {
            CheckBases();

            if (capturingBase != null)
            {
                timer += Time.deltaTime;
            }
            else
                timer = 0;
        }

        public void Damage(IUnitBehaviour unit)
        {
            if (unit != null && unit.IsMine)
            {
                if (this.Timer > 0)
                    unit.Event(Message.StatisticUpdate, StatisticParameter.Defense, (Timer / captureTime));
            }

            this.timer = 0;
        }
    }
}
