/*
 * On click, shows the inherited popup only while the "energy" count is below
 * playerConfiguration.energyMaximum.
 */
using UnityEngine;

public class OpenPopupIfNotMaximumEnergy : OpenPopup {
    
    PlayerDataController pdc;

    private void Start()
    {
        pdc = PlayerDataController.Instance;
    }

    private new void OnClick() {
        long nbEnergy = pdc.GetCount("energy", null);
        if (nbEnergy < pdc.playerConfiguration.energyMaximum)
        {
            PopupManager.ShowPopup(popup);
        }
    }
}
