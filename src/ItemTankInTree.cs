/*
 * A vehicle card in the upgrade tree, and Init must run first. Init stores the vehicle and the
 * CanvasGroup that Refresh needs, fills in name, level, portrait and class icon, then calls
 * Refresh. Refresh can run again after the vehicle's status changes, to update opacity, price and
 * currency icon. Select shows or hides the selection border.
 */
using RENRELOR;
using RENRELOR.NET;
using UnityEngine;
using UnityEngine.UI;

    public class ItemTankInTree : MonoBehaviour
    {
        public Text vehicleName;
        public Text vehicleCost;
        public Text vehicleLevel;
        public Text comingSoon;
        public Image portrait;
        public Image costType;
        public Image classType;
        public Image selectedBorder;
        public Image back;
        public Color lockedColor;
        public Color unlockedColor;

        public IUIUnit vehicle;

        CanvasGroup canvasGroup;

        public void Init(IUIUnit veh)
        {
            // The card must have a CanvasGroup on the same object, because Refresh writes its
            // alpha.
            canvasGroup = GetComponent<CanvasGroup>();

            vehicle = veh;

            vehicleName.text = vehicle.Name;
            vehicleLevel.text = vehicle.Level.ToString();

            if (vehicle.Sprite != null)
            {
                portrait.sprite = vehicle.Sprite;
            }
            else
            {
                portrait.gameObject.SetActive(false);
            }
            // Any class other than Medium or Heavy gets the Light icon.
            string t = "Light";
            switch (vehicle.UnitClass)
            {
                case UnitClass.Medium:
                    t = "Medium";
                    break;
                case UnitClass.Heavy:
                    t = "Heavy";
                    break;
            }
            classType.sprite = (Sprite)Resources.Load("UI/Battle/Textures/TankClass/" + t, typeof(Sprite));

            Refresh();

            // Init only ever turns this label on; for other vehicles it stays as the prefab set
            // it.
            if(vehicle.IsUnderdone)
                comingSoon.gameObject.SetActive(true);
        }

        public void Refresh()
        {
            string prName = string.Empty;
            canvasGroup.alpha = vehicle.Status == Status.Locked ? 0.35f : 1f;
            string cost = "-";

            CurrencyType type = CurrencyType.Silver;

            // Locked, unlocked and examined vehicles show their purchase price, and bought ones
            // their sell price; any other status shows "-" with the silver icon name.
            switch (vehicle.Status)
            {
                case Status.Locked:
                case Status.Unlocked:
                case Status.Examined:
                    cost = vehicle.CurrentPrice.Amount.ToString();
                    type = vehicle.CurrentPrice.Type;
                    break;
                case Status.Bought:
                    cost = vehicle.SellPrice.Amount.ToString();
                    type = vehicle.SellPrice.Type;
                    break;
            }
            switch (type)
            {
                case CurrencyType.Silver:
                    prName = "Icon_Silver";
                    break;
                case CurrencyType.Gold:
                    prName = "Icon_Gold";
                    break;
                case CurrencyType.Exp:
                    prName = "Icon_Exp";
                    break;
            }

            vehicleCost.text = cost;
            // The currency icon is hidden for bought vehicles, while the sell amount still shows.
            costType.gameObject.SetActive(!(vehicle.Status == Status.Bought));
            costType.sprite = (Sprite)Resources.Load("UI/Sprites/Tanks/" + prName, typeof(Sprite));
        }

        public void Select(bool val)
        {
            // IsUnderdone vehicles never show the border, and a request that matches the current
            // state is skipped.
            if (vehicle.IsUnderdone)
                return;

            if (selectedBorder.gameObject.activeSelf == val)
                return;

            selectedBorder.gameObject.SetActive(val);
        }

    }
