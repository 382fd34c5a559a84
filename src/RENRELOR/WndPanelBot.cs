/*
 * Shows a horizontal strip of tiles at the bottom of the hangar and shop. The strip lists either
 * the bought units plus tiles for empty and purchasable hangar slots, or the consumables of one
 * shop tab. Events switch the mode through SetMode, which calls UpdateItems. UpdateItems rebuilds
 * the content list, reuses, creates or kills tile controllers to match, and then clicks one tile
 * so it becomes selected. UpdateVisibleItems and OnScroll share the leftVisibleItem and
 * rightVisibleItem indices to keep only tiles near the viewport active. A one-second tick counts
 * down the module upgrade timer behind the notification indicator.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using RENRELOR;

namespace RENRELOR {

	public class WndPanelBot : ARController {
		/// <summary>
		/// Full spans the whole screen width, while Clamp is 480 px narrower; ChangePanelSize
		/// switches between them and sets currentWidth.
		/// </summary>
		enum BottomPanelMode { Full, Clamp }
		[SerializeField]
		private int spacing = 20;								// Расстояние между плитками
		[SerializeField]
		private int itemSize = 320;								// Размер плитки с расхоником

		[SerializeField]
		private ARController scrollRect;						// Скролл контроллер
		[SerializeField]
		private RectTransform itemsParent;						// Трансформы с плитками расходников
		[SerializeField]
		private ARController btnUpgrades;						// Кнопка перехода к экрану улучшений
		[SerializeField]
		private ARController btnTree;                           // Кнопка перехода к екрану багажа
		[SerializeField]
		private ARController notificator;						// Компоненты индикатора улучшений
		[SerializeField]
		private ScrollRect scroll;								// Горизонтальный скролл
		[SerializeField]
		private Sprite spriteFullUpgrade;						// Спрайт полных улучшений
		[SerializeField]
		private Sprite spriteSimpleUpgrade;						// Спрайт простых улучшений

		/// <summary>
		/// While true, the next click on a unit tile sends UnitHangarSelected even when that unit
		/// is already current; the click then clears it.
		/// </summary>
		private bool first = true;
		private bool anyHasAmmo;
		private bool modeChanged = true;						// Признак того, была ли смена режима отображения расходников в списке
		/// <summary>
		/// False only after the Ammunition tab was requested; the unit list is then built without
		/// the empty-slot and buy-slot tiles.
		/// </summary>
		private bool enableSlots = true;						// Признак того, доступны ли слоты

		/// <summary>
		/// Used only by ScrollTo to work out how many tiles fit in half the panel.
		/// </summary>
		private int currentWidth = 1920;						// Максимальная ширина нижней панели
		private int moduleUpgradeTimeCurrent;					// Оставшееся время улучшения модуля (в милисекундах)
		/// <summary>
		/// These indices are computed from the container's horizontal offset; tiles after
		/// rightVisibleItem are deactivated.
		/// </summary>
		private int leftVisibleItem;							// Первая видимая линия
		private int rightVisibleItem;							// Последняя видимая линия

		/// <summary>
		/// Counts down by 1 on each one-second tick and is reseeded from the ClamperValue of an
		/// InProgress notification; its Percent drives the indicator fill.
		/// </summary>
		private Clamper moduleUpgradeTime							= new Clamper(0f);
																																																			
		/// <summary>
		/// Index-aligned with content: items[i] displays content[i], and UpdateItems keeps both
		/// lists the same length.
		/// </summary>
		private List<ARController> items							= new List<ARController>();							// Отображаемые плитки
		private List<IUIItemBottom> content							= new List<IUIItemBottom>();						// Доступные плитки

		private ItemBottom currentItem;															// Текущая плитка
		private NotificationState notifState;													// Текущее состояние индиактора улучшений
		/// <summary>
		/// None means the unit list; any other value is the slot type of the consumables shown.
		/// Ammunition is never stored here, because SetMode maps it to None.
		/// </summary>
		private ConsumableSlotType Mode;                                                            // Текущие список отображаемых расходников
		private BottomPanelMode mode = BottomPanelMode.Clamp;										// Текущее состояние нижней панели
		/// <summary>
		/// Pruned of finished tweens before each add and killed in OnDestroy, so no scroll tween
		/// outlives the panel.
		/// </summary>
		private List<DG.Tweening.Tweener> tweens					= new List<DG.Tweening.Tweener>();					// Список текущих твинов

		protected override void Init ()
		{
			EnableUpdate ();
			if (ARGUEStatic.CurrentUnit != null)
				btnUpgrades.view.SetWidget ("Image", ARGUEStatic.CurrentUnit.FullModulesUpgrade ? spriteFullUpgrade : spriteSimpleUpgrade);
			scroll.onValueChanged.AddListener (OnScroll);
			// Resets the container offset so the first visibility pass starts from tile 0.
			itemsParent.anchoredPosition = Vector3.zero;
			SetMode(ConsumableSlotType.None);
			scrollRect.view.Open ();
			if(ARGUEManager.IsGamepad)
				btnUpgrades.GetComponent<Selectable>().Select();
		}
			
		public override void PSYEventHandler (PSYEvent e, PSYParams param) {
			switch (e) {
			case PSYEvent.ConsumableBought:
			case PSYEvent.ConsumableDeath:
				// Argument 0 is the list of changed consumables; a null list ends the handling.
				List<IUIConsumable> cons = param.Get<List<IUIConsumable>> (0);
				if (cons == null)
					break;
				// In unit mode only the selected tile is refreshed, and only when an ammunition
				// consumable changed. currentItem is the tile that UpdateItems last clicked.
				if (Mode == ConsumableSlotType.None) {
					for (int i = 0; i < cons.Count; i++)
						if (cons [i].SlotType == ConsumableSlotType.Ammunition)
							currentItem.UpdateUI ();
				} else {
					// In consumable mode each tile whose ID matches a changed consumable is
					// rebound to the new data. The flag stays true when nothing matched, and then
					// the tile only redraws.
					for (int i = 0; i < content.Count; i++) {
						bool hasCons = true;
						for (int j = 0; j < cons.Count; j++) {
							if (cons [j].ID == content [i].ID) {
								items [i].Set (PSYParams.New (cons [j], Mode));
								hasCons = false;
							}
						}
						if (hasCons)
							((ItemBottom)items [i]).UpdateUI ();
					}
				}
				break;
			case PSYEvent.NotificationUpdate:
				INotification note = param.Get<INotification> (0);
				PSYDebug.Log(PSYDebug.Source.Temp, "NotificationUpdate {0} {1} {2} {3} {4}", note.Type, note.State, note.FloatValue, note.IntValue, note.ClamperValue);
				// Only Upgrade notifications drive the indicator; all other types are logged and
				// ignored.
				if (note.Type != NotificationType.Upgrade)
					break;
				UpdateNotification (note);
				break;
			case PSYEvent.Page:
				ARPage page = param.Get<ARPage> (0);
				switch (page) {
				// Returning to Hangar: for the first group of second-argument pages only the whole
				// panel is re-enabled, for the second group the panel and both buttons are, and
				// for any other page only the buttons are.
				case ARPage.Hangar:
					switch (param.Get<ARPage>(1)) {
					case ARPage.Tree:
					case ARPage.Settings:
					case ARPage.MatchMaker:
					case ARPage.Tasks:
					case ARPage.Stat:
					case ARPage.Chat:
					case ARPage.Ranks:
					case ARPage.Map:
					case ARPage.Social:
					case ARPage.Mail:
					case ARPage.Recovery:
						view.Enable ();
						break;
					case ARPage.Donation:
					case ARPage.DailyBonus:
					case ARPage.MonthBonus:
					case ARPage.OurGames:
						view.Enable ();
						btnTree.view.Enable ();
						btnUpgrades.view.Enable ();
						break;
					default:
						btnTree.view.Enable ();
						btnUpgrades.view.Enable ();
						break;
					}
					// The clamp plays instantly unless the second page is Shop. Because
					// ChangePanelSize returns early when the mode is unchanged, the flag matters
					// only when leaving Full.
					ChangePanelSize (BottomPanelMode.Clamp, param.Get<ARPage>(1) != ARPage.Shop);
					scrollRect.view.Enable ();
					SetMode(ConsumableSlotType.None);
					break;
				case ARPage.Shop:
					btnTree.view.Disable ();
					btnUpgrades.view.Disable ();
					ChangePanelSize (BottomPanelMode.Full);
					break;
				case ARPage.Social: break;
				case ARPage.Upgrades:
					btnTree.view.Disable ();
					btnUpgrades.view.Disable ();
					scrollRect.view.Disable ();
					break;
				case ARPage.Settings:
				case ARPage.MatchMaker:
				case ARPage.Tree:
				case ARPage.Tasks:
				case ARPage.Donation:
				case ARPage.Stat:
				case ARPage.DailyBonus:
				case ARPage.MonthBonus:
				case ARPage.Chat:
				case ARPage.OurGames:
				case ARPage.Ranks:
				case ARPage.Map:
				case ARPage.Recovery:
					view.Disable ();
					break;
				}
				break;
			// param.Int is a common slot number and is converted to a slot ID. The panel picks a
			// tile only when the unit's current consumable or that slot's consumable exists.
			case PSYEvent.ShopSlotClicked:
				if (ARGUEStatic.CurrentUnitConsumable == null && ARGUEStatic.GetSlotConsumable (StaticContainer.MainData.GetSlotIDByCommonNumber (param.Int)) == null)
					break;
				PickSuitableForCurrentSlot ();
				break;
			case PSYEvent.ShopTab:
				SetMode (param.Get<ConsumableSlotType>(0));
				break;
			// Rebuilding the unit list makes the new empty slot tile appear.
			case PSYEvent.SlotBought:
				SetMode(ConsumableSlotType.None);
				break;
			}
		}

		private void UpdateNotification (INotification note)
		{
			notifState = note.State;
			// The four states set the indicator's widgets: Image fill, Icon, Value text and
			// Percent text. InProgress seeds the timer and draws its progress at once, Warning
			// shows a full fill with "!", Default shows a full fill with the icon, and Inactive
			// clears everything and closes.
			switch (notifState) {
				case NotificationState.Inactive:
				notificator.view.SetWidget ("Image", 0f);
				notificator.view.EnableWidget ("Icon", false);
				notificator.view.SetWidget ("Value", string.Empty);
				notificator.view.EnableWidget ("Percent", false);
					notificator.view.Close ();
					break;
				case NotificationState.InProgress:
				notificator.view.SetWidget ("Value", string.Empty);
				notificator.view.EnableWidget ("Icon", false);
				notificator.view.EnableWidget ("Percent", true);
				moduleUpgradeTime.Set (note.ClamperValue);
					notificator.view.Open ();
					UpdateNotificator ();
					break;
				case NotificationState.Default:
					notificator.view.Open ();
				notificator.view.EnableWidget ("Icon", true);
				notificator.view.SetWidget ("Value", string.Empty);
				notificator.view.SetWidget ("Image", 1f);
				notificator.view.EnableWidget ("Percent", false);
					break;
				case NotificationState.Warning:
				notificator.view.SetWidget ("Image", 1f);
				notificator.view.SetWidget ("Value", "!");
				notificator.view.EnableWidget ("Icon", false);
				notificator.view.EnableWidget ("Percent", false);
					notificator.view.Open ();
					break;
			}
		}

		/// <summary>
		/// Обновление списка расходников, которые будут видны
		/// </summary>
		private void UpdateVisibleItems () {
			// Сбрасывает флаг видимости
			for (int i = 0; i < items.Count; i++)
				items[i].gameObject.SetActive(true);
			
			// Example: the pitch is 340 and anchoredPosition.x is -1180, so -(−1180+500)/340 = 2
			// and the left index is 2. The 500 px offset keeps a tile counted until it is that far
			// past the left edge.
			int itemWidth = itemSize + spacing;
			leftVisibleItem = (int)Mathf.Max(0, -(itemsParent.anchoredPosition.x + 500) / itemWidth);
			// With a scaled screen width of 1920, 1920/340 truncates to 5, plus 2 gives a right
			// index of 9, so tiles 10 and later are deactivated. Tiles before the left index stay
			// active in this pass.
			rightVisibleItem = leftVisibleItem + (int)((Screen.width * PSYGUI.ResolutionScale) / itemWidth) + 2;
			// Устанавливает флаг видимости
			for (int i = rightVisibleItem + 1; i < items.Count; i++)
				items[i].gameObject.SetActive(false);
		}

		/// <summary>
		/// Обработка скролла
		/// </summary>
		/// <param name="v">Текущие значения скролла</param>
		private void OnScroll (Vector2 v) {
			int itemWidth = itemSize + spacing;
			// Сколько плиток было скрыто, чтоб определить направление скролла
			int first = (int)Mathf.Max (0, -(itemsParent.anchoredPosition.x + 500) / itemWidth);
			// Сколько плиток можно отобразить за раз, ограничено количеством плиток
			int last = (int)Mathf.Min (first + (Screen.width * PSYGUI.ResolutionScale / itemWidth) + 2, items.Count - 1);
			// Величина скролла
			int delta = first - leftVisibleItem;
			// Если скролл = 0, скрытых плиток нет
			if (delta == 0)
				return;
			// Если скролл > 0, сдвинулись вправо
			if (delta > 0) {
				// A forward scroll hides as many tiles as the left index moved, starting at the
				// old left index, and activates the same number just past the old right index.
				// Example: left moves 2→4 with right 9, so tiles 2 and 3 are hidden and 10 and 11
				// are shown. Gamepad interactability follows so navigation skips hidden tiles.
				for (int i = 0; i < first - leftVisibleItem; i++) {
					if (leftVisibleItem + i <= items.Count - 1) {
						items [leftVisibleItem + i].gameObject.SetActive (false);
						if(ARGUEManager.IsGamepad)
							items [leftVisibleItem + i].selectable.interactable = false;
					}
					// The right index is not clamped to the list length, so both sides check
					// bounds before indexing.
					if (rightVisibleItem + i + 1 < items.Count) {
						items [rightVisibleItem + i + 1].gameObject.SetActive (true);
						if (ARGUEManager.IsGamepad)
							items [rightVisibleItem + i + 1].selectable.interactable = true;
					}
				}
			// Если скролл < 0, сдвинулись влево
			} else {
				// A backward scroll mirrors this. Example: left moves 4→2 with right 11, so tiles
				// 3 and 2 are reactivated and tiles 11 and 10 are hidden.
				for (int i = 0; i < leftVisibleItem - first; i++) {
					if (leftVisibleItem - i - 1 <= items.Count - 1) {
						items [leftVisibleItem - i - 1].gameObject.SetActive (true);
						if(ARGUEManager.IsGamepad)
							items [leftVisibleItem - i - 1].selectable.interactable = true;
					}
					if (rightVisibleItem - i < items.Count) {
						items [rightVisibleItem - i].gameObject.SetActive (false);
						if(ARGUEManager.IsGamepad)
							items [rightVisibleItem - i].selectable.interactable = false;
					}
				}
			}
			// Обновление индексов
			leftVisibleItem = first;
			// Recomputed with the same formula as UpdateVisibleItems, so the next delta is
			// measured from this position; with left 4 this gives 11.
			rightVisibleItem = first + (int)((Screen.width * PSYGUI.ResolutionScale) / itemWidth) + 2;
		}

		protected override void UpdateEventHandler (PSYUpdateType type) {
			if (type != PSYUpdateType.Sec1)
				return;
			
			if (ARGUEStatic.CurrentUnit != null)
				btnUpgrades.view.SetWidget ("Image", ARGUEStatic.CurrentUnit.FullModulesUpgrade ? spriteFullUpgrade : spriteSimpleUpgrade);
			// The timer decreases on every tick whatever the state, but the indicator is redrawn
			// only while an upgrade is in progress.
			moduleUpgradeTime.Current -= 1;
			if (notifState != NotificationState.InProgress)
				return;
			UpdateNotificator ();
		}

		/// <summary>
		/// Обновление состояния значка уведомлений
		/// </summary>
		private void UpdateNotificator () {
			// Percent is treated as a 0..1 fraction of the remaining time, so the fill grows as
			// time passes. Example: Percent 0.25 gives fill 0.75 and text "75%".
			notificator.view.SetWidget ("Image", Mathf.Clamp01 (1f - moduleUpgradeTime.Percent));
			notificator.view.SetWidget ("Percent", Mathf.Round (100f - (moduleUpgradeTime.Percent * 100f)) + "%");
			// Once the timer reaches its minimum, "!" replaces the percentage.
			if (moduleUpgradeTime.Minimum) {
				notificator.view.SetWidget ("Value", "!");
				notificator.view.SetWidget ("Percent", string.Empty);
			}
		}
			
		/// <summary>
		/// Скроллинг нижней панели к нужной плитке
		/// </summary>
		/// <param name="target">Порядковый номер плитки</param>
		private float ScrollTo (int target) {
			int itemWidth = spacing + itemSize;
			// Количество плиток в половину экрана
			int half = currentWidth / itemWidth / 2;
			float currentToHalf = currentWidth / (float)itemWidth / 2;
			float final = 0;
			// Крайнее правое положение
			if (target >= items.Count - half)
				final = 1;
			// Все остальные
			else if (target < items.Count - half && target > half)
				final = ((target - items.Count / 2f) * spacing / itemSize 
					+ (0.5f - items[0].Rect.pivot.x) 
					+ target - currentToHalf) / (items.Count - currentToHalf * 2);
			
			tweens.RemoveAll (t => !t.IsActive ());
			// Tweens the scroll rect's horizontal normalized position to the clamped target over
			// 0.3 s.
			tweens.Add (scrollRect.GetComponent<ScrollRect>().DOHorizontalNormalizedPos (Mathf.Clamp01(final), 0.3f));
			return final;
		}

		/// <summary>
		/// Вызывается при выборе какой-либо плитки (как для ввода с клавиатуры/джойстика, так и для тапов)
		/// </summary>
		/// <param name="item">Элемент, который был выбран</param>
		void OnItemSelect (ARController item) {
			// Hooked to OnJoySelect in AddItem; view.index is the tile's position in items.
			currentItem = (ItemBottom)item;
			ScrollTo (currentItem.view.index);
		}
			
		protected override void OnChildClick(PSYViewEventArgs e) {
			switch (e.item) {
			case PSYItem.Bottom:
				// The tile that was clicked becomes currentItem, the target of later refreshes in
				// unit mode.
				modeChanged = false;
				currentItem = (ItemBottom)e.controller;
				// Плавный скроллинг к плитке, которая была нажата
				ScrollTo(currentItem.view.index);
				// Не меняем Model, если активным слотом является "оружие" (защита от отказа предоставлению статистики)
				if (Mode == ConsumableSlotType.Ammunition)
					break;
				switch(Mode) {
				case ConsumableSlotType.Camouflages:
					PSYGUI.Event(PSYEvent.CamouflageSelected, PSYTools.ToParam(content[e.index].ID));
					break;
				case ConsumableSlotType.Decals:
					PSYGUI.Event(PSYEvent.DecalSelected, PSYTools.ToParam(content[e.index].ID));
					break;
				}
				// Sent for every tile click, with the index and its content, after any camouflage
				// or decal selection event.
				PSYGUI.Event(PSYEvent.BottomItemClicked, PSYParams.New(e.index, content[e.index]));
				switch (Mode) {
				case ConsumableSlotType.None:
					// Клик по доп ячейке - отправляем в меню ангара
					if (content [e.index] is IUIUnitSlot) {
						// Если клик по кнопке "покупка слота ангара"
						if (e.index == items.Count - 1 && !StaticContainer.Profile.HasMaxSlots)
							PSYGUI.Event (PSYEvent.BuySlot);
						else {
							btnTree.view.Click ();
						}
					} else { // Клик по обычной кнопке - даем возможность выбрать юнит
						e.sender.clickOnStart = false;
						// The hangar unit switches when no unit is current, when a different unit
						// was clicked, or on the first unit click.
						if (ARGUEStatic.CurrentUnit == null || ARGUEStatic.CurrentUnit.ID != content[e.index].ID || first) {
							first = false;
							PSYGUI.Event (PSYEvent.UnitHangarSelected, PSYTools.ToParam (content [e.index].ID));
							btnUpgrades.view.SetWidget ("Image", ARGUEStatic.CurrentUnit.FullModulesUpgrade ? spriteFullUpgrade : spriteSimpleUpgrade);
						}
					}
					break;
				default:
					break;
				}
				break;
			case PSYItem.Button: {
					switch (e.index) {
					// Button 0 opens Upgrades and first clears the "!" left by an expired timer;
					// button 2 opens the tree page.
					case 0:
						if (moduleUpgradeTime.Minimum) {
							notificator.view.EnableWidget ("Icon", true);
							notificator.view.SetWidget ("Value", string.Empty);
						}
						ARGUEManager.Layout (ARPage.Upgrades);
						break;
					case 2:
						ARGUEManager.Layout (ARPage.Tree);
						break;
					}
				}
				break;
			}
		}
			
		/// <summary>
		/// Установка видов расходников
		/// </summary>
		/// <param name="mode">Вид</param>
		private void SetMode(ConsumableSlotType mode) {
			// The Ammunition tab shows the unit list without slot tiles. The tiles are rebuilt
			// even when the mode is unchanged, so this call also refreshes them.
			if (mode == ConsumableSlotType.Ammunition) {
				mode = ConsumableSlotType.None;
				enableSlots = false;
			} else
				enableSlots = true;
			// Если вид изменился, отражаем это в флаге
			if (mode != this.Mode)
				modeChanged = true;
			// Сохраняем его
			Mode = mode;
			// Добавляем /убираем плитки
			UpdateItems();
		}

		/// <summary>
		/// Установка списка плиток
		/// </summary>
		private void UpdateItems () {
			// Выбор контента
			switch (Mode) {
			case ConsumableSlotType.None:
				// Example: 3 bought units, 2 empty slots and no slot maximum give 6 tiles: units
				// 0–2, "UI_BuyTank" tiles 3–4 and the buy-slot tile 5. The buy-slot label is empty
				// when the price amount is negative.
				content = ARGUEStatic.Units.Cast<IUIItemBottom>().ToList();
				for (int i = content.Count - 1; i >= 0; i--)
					if (content[i].Status != Status.Bought)
						content.RemoveAt(i);
				if (enableSlots) {
					for (int i = 0; i < StaticContainer.Profile.EmptySlots; i++)
						content.Add(new UIUnitSlot("UI_BuyTank", -1));
					if (!StaticContainer.Profile.HasMaxSlots)
						content.Add (new UIUnitSlot (StaticContainer.Profile.HangarSlotPrice.Amount < 0 ? string.Empty : "UI_BuySlot", 0));
				}
				break;
			default:
				// Consumables of the tab's slot type are kept when they have no unit restriction
				// or list the current unit; camouflages and decals are sorted against the current
				// unit first.
				var forTab = ARGUEStatic.Consumables.Where (x => x.SlotType == Mode).ToList ();
				if (Mode == ConsumableSlotType.Camouflages || Mode == ConsumableSlotType.Decals)
					forTab.Sort (ARGUEStatic.CurrentUnit);
				forTab = forTab.Where(x => x.Units.Count == 0 || x.Units.Contains(ARGUEStatic.CurrentUnit.ID)).ToList();
				content = forTab.Cast<IUIItemBottom> ().ToList ();
				break;
			}

			// Обновление существующих
			for (int i = 0; i < content.Count; i++)
				if (items.Count > i)
					SetItem (i, content [i]);
				else
					AddItem (content[i]);

			// Удаление ненужных
			if (content.Count < items.Count) {
				// Surplus controllers are killed from the end so the indices of the lower tiles
				// stay valid.
				for (int i = items.Count - 1; i >= content.Count; i--) {
					items [i].view.Kill ();
					items.RemoveAt (i);
				}
			}

			// Установка размера контейнера с плитками
			itemsParent.sizeDelta = new Vector2 (itemSize * items.Count + spacing * (items.Count + 1), 0);
			// выбор некоторой плитки, иначе не заработает скрол [?]
			if (items.Count > 0) {
				// Unit mode selects the current unit's tile. Consumable mode selects tile 0 when
				// ShopConsumableID is -1, or otherwise the matching tile. Both fall back to 0, and
				// the click goes through OnChildClick.
				int select = 0;
				// Выбираем плитку, которая соответствует текущей модели
				switch (Mode) {
				case ConsumableSlotType.None:
					if (ARGUEStatic.CurrentUnit != null)
						for (int i = 0; i < content.Count; i++) {
							if (content [i].ID == ARGUEStatic.CurrentUnit.ID) {
								select = i;
								break;
							}
						}
					break;
				default:
					for (int i = 0; i < content.Count; i++) {
						if (ARGUEStatic.ShopConsumableID == -1 || content[i].ID == ARGUEStatic.ShopConsumableID) {
							select = i;
							break;
						}
					}
					break;
				}
				items[select].view.Click();
			}
			UpdateVisibleItems();
		}

		private void SetItem(int index, IUIItem content) {
			// The current Mode is passed after the content as a second parameter.
			items[index].Set(PSYTools.ToParam(content).Add(new object[] { Mode }));
		}

		private void AddItem(IUIItemBottom content) {
			var cont = scrollRect.AddChild(PSYItem.Bottom, itemsParent, string.Empty);
			// Each tile sits at spacing plus the pitch times its index; for example, index 2 is at
			// 20 + 340·2 = 700.
			cont.transform.localPosition = new Vector3(spacing + (itemSize + spacing) * items.Count, 0, 0);
			cont.view.index = items.Count;
			items.Add(cont);
			if (items.Count == 1)
				cont.tutorialID = 4;
			cont.Set(PSYTools.ToParam(content).Add(new object[] { Mode }));
			cont.OnJoySelect += OnItemSelect;
		}

		/// <summary>
		/// Изменить размер нижней панели (режим 1080p и режим 4:3)
		/// </summary>
		/// <param name="mode">Новый режим</param>
		private void ChangePanelSize (BottomPanelMode mode, bool instant = false) {
			if (mode == this.mode)
				return;
			this.mode = mode;
			switch (mode) {
			case BottomPanelMode.Full:
				// currentWidth changes here so that later ScrollTo calls use the new panel width.
				currentWidth = Screen.width;
				view.PlayAnimation (PSYAnimationEvent.Custom1);
				break;
			case BottomPanelMode.Clamp:
				currentWidth = Screen.width - 480;
				view.PlayAnimation (instant ? PSYAnimationEvent.Custom3 : PSYAnimationEvent.Custom2);
				break;
			}
		}

		/// <summary>
		/// Выбор подходящего расходника для слота
		/// </summary>
		private void PickSuitableForCurrentSlot () {
			PSYDebug.Log (PSYDebug.Source.Temp, "ПОДБОР РАСХОДКИ ПОД СЛОТ {0}", ARGUEStatic.CurrentSlotID);
			int index = 0;
			var consumable = ARGUEStatic.GetCurrentSlotConsumable;
			if (consumable != null) {
				// Если у слота уже есть расходник, выбираем его
				for (int i = 0; i < content.Count; i++)
					if (content [i].ID == consumable.ID)
						index = i;
			} else {
				// Если у слота нет расходника, выбираем любой (кроме тех, что уже одеты)
				var equipped = ARGUEStatic.GetUnitConsumablesOfType (ARGUEStatic.CurrentSlotType);
				// Without an equipped consumable, the first tile not already equipped on the unit
				// for this slot type is picked; if all are equipped, index stays 0.
				for (int i = 0; i < content.Count; i++) {
					bool contains = false;
					for (int j = 0; j < equipped.Count; j++)
						if (content [i].ID == equipped [j].ID)
							contains = true;
					if (!contains) {
						index = i;
						break;
					}
				}
			}
			// An opened tile is selected now; a closed one is flagged to select itself when it
			// opens.
			if (items [index].view.isOpened) // Открытые сразу выбираем
				items [index].view.Select ();
			else // Закрытые окрываем поочередно
				items [index].view.isSelectedOnStart = true;
			PSYGUI.Event (PSYEvent.BottomItemForced, PSYParams.New(index, content[index]));
		}
			
		protected override void OnDestroy () {
			base.OnDestroy ();
			// Runs after base cleanup, so any scroll tween still playing is stopped with the
			// panel.
			for (int i = 0; i < tweens.Count; i++)
				tweens[i].Kill();
		}
	}
}
