/// <summary>
/// Wraps elements for the evolve screen, each with an ownership value and an evolve-lock value.
/// </summary>
[System.Serializable]
public class EvolveElementModels : BaseModel<EvolveElementModels> {
  public System.Collections.Generic.List<EvolveElementModel> elements;

  public EvolveElementModels() {
    elements = new System.Collections.Generic.List<EvolveElementModel>();
  }

  /// <summary>
  /// When the source or its list is null, elements stays null, unlike the default constructor's
  /// empty list; otherwise every element is wrapped as not owned and unlocked.
  /// </summary>
  public EvolveElementModels(ElementModels elements) {
    if (elements == null || elements.elements == null) {
      return;
    }

    this.elements = new System.Collections.Generic.List<EvolveElementModel>();
    foreach (ElementModel element in elements.elements) {
      EvolveElementModel evolveElement = new EvolveElementModel();
      evolveElement.element = element;
      evolveElement.isOwned = false;
      evolveElement.isEvolve = 1; // 0:ロック済み 1:アンロック済み
      this.elements.Add(evolveElement);
    }
  }
}

[System.Serializable]
public class EvolveElementModel {
  public ElementModel element;
  public bool isOwned;
  public int isEvolve;
}
