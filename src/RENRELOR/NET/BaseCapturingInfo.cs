using System;

namespace RENRELOR.NET
{
    [Serializable]
    public class BaseCapturingInfo
    {
        /// <summary>
        /// Идентификатор базы.
        /// </summary>
        [UnityEngine.SerializeField]
        private int id;
        /// <summary>
        /// Команда, которая контролировала базу ранее.
        /// </summary>
        [UnityEngine.SerializeField]
        private int team = 0;
        /// <summary>
        /// Время до захвата базы.
        /// </summary>
        [UnityEngine.SerializeField]
        private float capturing = 0f;
        /// <summary>
        /// Последнее отосланное к команде время захвата.
        /// </summary>
        [UnityEngine.SerializeField]
        private float sended = 0f;
        /// <summary>
        /// Флаг, который без проверки, показывает что время было обновлено.
        /// </summary>
        [UnityEngine.SerializeField]
        private bool needSend = false;

        /// <summary>
        /// Конструктор для проектирования.
        /// </summary>
        /// <param name="id"> Идетификатор базы. </param>
        /// <param name="team"> Команда базы до смены состояния. </param>
        public BaseCapturingInfo(int id, int team)
        {
            this.id = id;
            this.team = team;
        }

        /// <summary>
        /// Простейший конструктор.
        /// </summary>
        public BaseCapturingInfo() { }

        /// <summary>
        /// Получить идентификатор базы.
        /// </summary>
        public int ID { get { return id; } }

        /// <summary>
        /// Получить команду база до захвата.
        /// </summary>
        public int Team { get { return team; } }

        /// <summary>
        /// Получить / Задать текущее состояние захвата базы.
        /// </summary>
        public float Capturing
        {
            get { return capturing; }
            set
            {
                capturing = value;
                NeedSend = sended != capturing;
            }
        }

        /// <summary>
        /// Флаг, который автоматически вычисляется при передаче значения в <see cref="Capturing"/>.
        /// Сравнивает старое и новое значения, если они не равны, значит была изменена информация.
        /// Для пересылки этих изменения нужно использовать метод <see cref="SaveSended"/>.
        /// </summary>
        public bool NeedSend
        {
            get { return needSend; }
            set { needSend = value; }
        }

        /// <summary>
        /// Просто сохраняет передачу значения в <see cref="sended"/>, и сбрасывает флаг <see cref="NeedSend"/>.
        /// </summary>
        public void SaveSended()
        {
            sended = capturing;
            NeedSend = false;
        }
    }
}
