using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    /// <summary>
    /// Класс, который отображает и описывает кнопки для работы и перехода по ссылкам от уведомлений.
    /// </summary>
    public abstract class ActionButton
    {
        protected ActionButton() { }

        public static ActionButton Create(Dictionary<string, object> data)
        {
            ActionButton button = null;

            var type = data.ExtractOrDefault("button", ActionButtonType.None);

            switch (type)
            {
                case ActionButtonType.OK:
                case ActionButtonType.Acquire:
                    button = new AcquireButton();
                    break;

                case ActionButtonType.Action:
                    button = new URLButton();
                    break;

                default:
                    button = new CloseButton();
                    break;
            }

            button.Type = type;
            button.Title = "UI_" + type;
            button.Init(data.ExtractOrDefault<Dictionary<string, object>>("action"));

            return button;
        }

        public virtual ActionButtonType Type { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Применить действие в кнопке согласно модели.
        /// </summary>
        public virtual void Apply() { }
        /// <summary>
        /// Инициализация кнопки данными.
        /// </summary>
        /// <param name="data"> Данные, прочитанные из сервера. </param>
        public virtual void Init(Dictionary<string, object> data) { }
    }

    public class CloseButton : ActionButton
    {
        public CloseButton() { }
    }

    /// <summary>
    /// Класс для создания кнопки приема приза.
    /// </summary>
    public class AcquireButton : ActionButton
    {
        public AcquireButton() { }
    }

    /// <summary>
    /// Класс для создания ссылки на web-сайт.
    /// </summary>
    public class URLButton : ActionButton
    {
        private string url = string.Empty;

        public URLButton() { }

        /// <summary>
        /// Тип ссылки для перехода.
        /// </summary>
        public override ActionButtonType Type { get { return ActionButtonType.Action; } }

        public override void Init(Dictionary<string, object> data)
        {
            url = data.ExtractOrDefault<string>("value");
        }

        /// <summary>
        /// Перейти по ссылке.
        /// </summary>
        public override void Apply()
        {
            Application.OpenURL(url);
        }
    }
    /// <summary>
    /// Класс для отображения в интерфейсе уведомления в интерфейсе.
    /// </summary>
    public class UINotification : IUINotification
    {
        private ActionButton[] buttons;

        //--------------------------------------------//
        public UINotification(int id, string title, string message, string url, string sprite, ActionButton[] buttons)
        {
            ActionButtons = buttons;

            if (ActionButtons == null)
            {
                ActionButtons = new ActionButton[] { new CloseButton() };
            }

            Buttons = new string[ActionButtons.Length];

            for (int i = 0; i < ActionButtons.Length; i++)
                Buttons[i] = ActionButtons[i].Title;

            ID = id;
            Title = title;
            Message = message;
            ImageUri = sprite;
        }

        public static UINotification Create(int id, Dictionary<string, object> data)
        {
            string title = data.ExtractOrDefault<string>("header");
            string message = data.ExtractOrDefault<string>("text");
            string imageUri = data.ExtractOrDefault<string>("imageUri");
            List<object> buttons = data.ExtractOrDefault<List<object>>("buttons");

            ActionButton[] itemButtons = null;

            if (buttons != null)
            {
                itemButtons = new ActionButton[buttons.Count];

                for (int i = 0; i < buttons.Count; i++)
                {
                    var buttonData = (Dictionary<string, object>)buttons[i];
                    itemButtons[i] = ActionButton.Create(buttonData);
                }
            }

            return new UINotification(id, title, message, imageUri, imageUri, itemButtons);
        }

        /// <summary>
        /// Идентификатор сообщения.
        /// </summary>
        public int ID { get; private set; }
        /// <summary>
        /// Загружен ли спрайт для сообщения.
        /// </summary>
        public bool Loaded { get; set; }
        /// <summary>
        /// Кнопки, с которыми ассоциируется сообщение.
        /// </summary>
        public string[] Buttons { get; set; }
        /// <summary>
        /// Сообщение уведомления.
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Картинка.
        /// </summary>
        public Sprite Sprite { get; set; }
        /// <summary>
        /// Заголовок уведомления.
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Ссылка на ресурс для отображения.
        /// </summary>
        public string ImageUri { get; set; }

        private ActionButton[] ActionButtons { get; set; }

        public void SetSprite(Sprite sprite)
        {
            Sprite = sprite;
            Loaded = true;
        }

        /// <summary>
        /// Нажатие кнопок в уведомлениях. В зависимости от кнопки меняется поведение и коллбэки.
        /// </summary>
        /// <param name="index"> Индекс нажатой кнопки. </param>
        /// <returns> Вернет тип нажатой кнопки. </returns>
        public ActionButtonType Button(int index)
        {
            if (index >= 0 && index < ActionButtons.Length)
            {
                ActionButtons[index].Apply();
                return ActionButtons[index].Type;
            }

            Debug.LogErrorFormat("Cant click to not exists button: {0} from {1}", index, ActionButtons.Length);
            return ActionButtonType.None;
        }

        public override string ToString()
        {
            return string.Format("ID: {0}; Title: {1}; Message: {2}; ImageUri: {3}!", ID, Title, this.Message, ImageUri);
        }
    }

    public class AfterRespawnBonus
    {
        public BonusItem.BonusType type;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt price;

        public AfterRespawnBonus(BonusItem.BonusType _type, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _price )
        {
            price = _price;
            type = _type;
        }
    }
}
