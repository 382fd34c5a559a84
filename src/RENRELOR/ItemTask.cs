/*
 * Fills one task row from an ITask: name, an optional progress bar, up to two condition lines, up
 * to two reward slots and an icon. Conditions and rewards use numbered widgets, with each counter
 * pointing at the next free slot, and unused slots are hidden. Mouse-down on child 0 or 1 sends
 * the update-button or info event for this task.
 */
#region Using
using UnityEngine;
using Tanks.Battle;
#endregion
namespace RENRELOR {
    public class ItemTask : ARController {
        [SerializeField]
        private ARController descriptionButton;

        private ITask content;

        public ITask Content {
            get {
                return content;
            }
        }
        protected override void OnSetup(PSYParams param) {
            content = param.Get<ITask>(0,null);
            if (content == null)
                return;
            view.SetWidget("Name", content.Name);
            // A zero progress hides the progress block.
            if (content.Progress.IsZero) {
                view.HideWidget("ProgressBack", true);
            }
            else
            {
                view.SetWidget("ProgressValue", content.Progress.Current + "/" + content.Progress.Max);
                view.SetWidget("ProgressBar", content.Progress.Percent);
                view.ShowWidget("ProgressBack", true);
            }

            var conditionCount = 1;

            // With more than two descriptions, the description button opens and both condition
            // lines stay hidden. Otherwise, descriptions fill Condition_1 and Condition_2 in
            // order, so a single description leaves Condition_2 hidden.
            if (content.Descriptions.Length > 2)
            {
                descriptionButton.view.Open(false);
            }
            else
            {
                descriptionButton.view.Close(false);
                for (var i = conditionCount; i < content.Descriptions.Length + 1; i++)
                {
                    view.ShowWidget("Condition_" + i, true);
                    view.SetWidget("Condition_" + i, content.Descriptions[i - 1]);
                    conditionCount++;
                }
            }

            for (var i = conditionCount; i < 3; i++)
            {
                view.HideWidget("Condition_" + i, true);
            }

            var rewardCount = 1;

            // Rewards fill slots in the order experience, silver, gold. Gold is added only while a
            // slot is free, so a task with experience and silver shows no gold.
            if (content.ExpaReward.Amount > 0)
            {
                view.ShowWidget("Reward_" + rewardCount, true);
                view.SetWidget("Reward_" + rewardCount, content.ExpaReward.Amount.ToString());
                view.SetWidget("RewardType_" + rewardCount, ARGUETools.LoadSprite("Money", "Icon_" + CurrencyType.Exp), true);
                rewardCount++;
            }
            if (content.SilverReward.Amount > 0)
            {
                view.ShowWidget("Reward_" + rewardCount, true);
                view.SetWidget("Reward_" + rewardCount, content.SilverReward.Amount.ToString());
                view.SetWidget("RewardType_" + rewardCount, ARGUETools.LoadSprite("Money", "Icon_" + CurrencyType.Silver), true);
                rewardCount++;
            }
            if ((rewardCount < 3) && content.GoldReward.Amount > 0)
            {
                view.ShowWidget("Reward_" + rewardCount, true);
                view.SetWidget("Reward_" + rewardCount, content.GoldReward.Amount.ToString());
                view.SetWidget("RewardType_" + rewardCount, ARGUETools.LoadSprite("Money", "Icon_" + CurrencyType.Gold), true);
                rewardCount++;
            }



            // A count of 2 means a single reward, which is shifted to x -24.
            if(rewardCount == 2) {
                view.GetWidget("Reward_1").SetXPos(-24);
            }

            for (var i = rewardCount; i < 3; i++)
            {
                view.HideWidget("Reward_" + i, true);
            }

            var sprite = ARGUETools.LoadSprite("Tasks", content.Icon);

            view.SetWidget("Icon", sprite);
        }

        /// <summary>
        /// Acts on mouse-down, not on click.
        /// </summary>
        protected override void OnChildMouseDown(PSYViewEventArgs e) {
            if (e.index == 0)
            {
                PSYGUI.Event(PSYEvent.TaskUpdateButton, content.ID.ToParam());
            }
            else if (e.index == 1)
            {
                PSYGUI.Event(PSYEvent.TaskInfo, content.ToParam());
            }
        }
    }
}
