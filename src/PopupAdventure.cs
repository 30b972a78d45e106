/*
 * Shows an adventure in a popup. Show stores the adventure, and LoadInfo writes the day and text
 * and rebuilds one button for each choice whose condition holds. Pressed buttons call back into
 * AdventureView. Top and bottom gradients fade in as the scroll panel moves away from each edge.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Model;

public class PopupAdventure : Popup {

  /// <summary>
  /// Scroll distances in UI units over which each gradient goes from clear to fully opaque.
  /// </summary>
  public float gradientTopThreshold = 20;
  public float gradientBottomThreshold = 20;

  [Serializable]
  public class UI
  {
    public Text DayTip;
    public Transform ButtonsPanel;

    public Image GradientTop;
    public Image GradientBottom;

    public RectTransform Container;
    public RectTransform Panel;
  }

  public UI ui;

  public bool IsPopupWithChoices = true;

  private Adventure _adventure;

  /// <summary>
  /// Set when the popup is enabled. Nothing shown clears it, so afterwards Update recomputes the
  /// gradients every frame.
  /// </summary>
  private bool _needRefresh;
  private UnityEngine.Events.UnityAction<float> _scrollBarListener;

  public void Show(Adventure adventure) {
    _adventure = adventure;
    base.Show();
  }

  private void PopupEnabled()
  {
      _needRefresh = true;
  }

  private void Update()
  {
      if (_needRefresh)
      {
          OnScrollBarValueChanged();
      }
  }

  protected override void LoadInfo() {
    // The day label is nine times one more than the visited star count, so 2 stars give day 27.
    ui.DayTip.text = string.Format("{0} {1} _",
        LanguageDictionary.Instance.GetInterfaceDesc("day"),
        (GameplayManager.Instance.Player.CountVisitedStars + 1) * 9
      );
    if (IsPopupWithChoices) {
      Description.text = _adventure.Text;
      // Destroy removes objects only at frame end, so childCount stays fixed and this loop reaches
      // every old button.
      for (int i = 0; i < ui.ButtonsPanel.childCount; i++) {
        Destroy(ui.ButtonsPanel.GetChild(i).gameObject);
      }
      // An adventure with no choices still gets an OK button that closes it.
      if (_adventure.ListChoices.Count == 0) {
        PressButton prefabButton = ((Transform)Instantiate(RenderingReference.Instance.RenderingData.PrefabButton.Reference)).GetComponent<PressButton>();
        prefabButton.Button.onClick.AddListener(delegate {
          AdventureView.Instance.CloseAdventure();
        });
        prefabButton.LanguageDictionaryItem.Key = "ok";
        prefabButton.transform.SetParent(ui.ButtonsPanel);
        prefabButton.transform.localScale = Vector3.one;
      }
      for (int i = 0; i < _adventure.ListChoices.Count; i++) {
        Choice choice = _adventure.ListChoices[i];
        bool choiceAvailable = AdventureView.Instance.CheckCondition(choice);
        if (choiceAvailable) {
          PressButton prefabButton = ((Transform)Instantiate(RenderingReference.Instance.RenderingData.PrefabButton.Reference)).GetComponent<PressButton>();
          // A copy of i is captured because a for-loop variable is shared by all lambdas. The id
          // is the position in ListChoices, and hidden choices count toward it.
          int choiceId = i;
          prefabButton.Button.onClick.AddListener(delegate {
            AdventureView.Instance.ChooseAction(choiceId);
          });
          prefabButton.LanguageDictionaryItem.enabled = false;
          prefabButton.Text.text = choice.ButtonText;
          prefabButton.transform.SetParent(ui.ButtonsPanel);
          prefabButton.transform.localScale = Vector3.one;

          // Resource-conditioned choices show the resource icon with quantity 1 and a left-slot
          // button sprite, and their text is narrowed by 78 and shifted by 40 to clear the icon.
          if (choice.ConditionKey == "resource") {
            Assets.Code.Model.ResourceType resourceType = GameplayManager.Instance.Player.GetResourceType(choice.ConditionValue);
            Resource resource = Data.Instance.Resources.Find((r) => r.Type == resourceType);
            var prefabResourceItem = (Transform)Instantiate(RenderingReference.Instance.RenderingData.PrefabResourceQuantity.Reference);
            var prefabResourceItemRectTransform = prefabResourceItem.GetComponent<RectTransform>();
            prefabResourceItem.SetParent(prefabButton.transform);
            prefabResourceItemRectTransform.anchoredPosition = new Vector2(10, 20);
            prefabResourceItemRectTransform.localScale = Vector3.one;
            var image = prefabResourceItem.GetComponent<Image>();
            var quantityText = prefabResourceItem.FindChild("Quantity").GetComponent<Text>();
            image.sprite = resource.IconBuild;
            quantityText.text = "1";
            prefabButton.Button.GetComponent<Image>().sprite = RenderingReference.Instance.RenderingData.ButtonEmptyLeft;

            var text = prefabButton.Text.GetComponent<RectTransform>();
            text.sizeDelta = new Vector2(-78, 0);
            text.localPosition = new Vector3(40, text.localPosition.y, 0);
          }
          else if (choice.ConditionKey == "equipment") {
            TechnologyType technologyType = GameplayManager.Instance.Player.GetTechnologyType(choice.ConditionValue);
            Technology technology = Data.Instance.Technologies.Find((t) => t.Type == technologyType);
            prefabButton.Icon.sprite = technology.Icon;
            prefabButton.Icon.gameObject.SetActive(true);
          }
        }
      }
    }
    // One listener serves every show, so a scroll runs the handler once.
    if (_scrollBarListener == null) {
      _scrollBarListener = (a) => {
        OnScrollBarValueChanged();
      };
      ScrollBar.onValueChanged.AddListener(_scrollBarListener);
    }
    base.LoadInfo();
  }

  private void OnScrollBarValueChanged() {
    // Top alpha is the scroll offset over the threshold: an offset of 10 with a threshold of 20
    // gives 0.5.
    float topAlpha = Mathf.Clamp(ui.Panel.anchoredPosition.y / gradientTopThreshold, 0, 1);
    // Bottom alpha uses the distance left to scroll: a panel of 500, a container of 300 and an
    // offset of 190 leave 10, which gives 0.5.
    float bottomAlpha = Mathf.Clamp((ui.Panel.sizeDelta.y - ui.Container.sizeDelta.y - ui.Panel.anchoredPosition.y) / gradientBottomThreshold, 0, 1);

    ui.GradientTop.color = new Color(ui.GradientTop.color.r, ui.GradientTop.color.g, ui.GradientTop.color.b, topAlpha);
    ui.GradientBottom.color = new Color(ui.GradientBottom.color.r, ui.GradientBottom.color.g, ui.GradientBottom.color.b, bottomAlpha);
  }
}
