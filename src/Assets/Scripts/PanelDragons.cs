/*
 * Fills a grid with one item per gameplay dragon the first time the panel is enabled, followed by
 * BlankItemCount blank entries. The rendered flag stops later enables from adding duplicates. The
 * grid is activated half a second after it is filled.
 */
using UnityEngine;
using System.Collections;
using Dragons.Definitions;
using System.Collections.Generic;
using Dragons;
using JsonFx.Json;

public class PanelDragons : MonoBehaviour {
    public GameObject PanelItem;
    public GameObject PanelGrid;

    public GameObject blankItem;
    public int BlankItemCount;

    private bool rendered;
    private GameObject sharedDragonItem;

   void OnEnable()
   {
        if (!this.rendered)
        {
            loadNewPanelObjects();
        }
   }

        private void checkShareDragonPhase(int id, DragonPhase phase)
    {
        if (sharedDragonItem == null) return;
        if (id == 13 && phase != DragonPhase.ShareLock)
        {
            sharedDragonItem.SetActive(true);
            PanelGrid.GetComponent<UIGrid>().Reposition();
        }
    }

    void loadNewPanelObjects()
    {
        // Each item is created under the grid and given its dragon ID, so DataManager.player must
        // already be loaded by the first enable.
        foreach (DragonDefinition d in DataManager.player.GamePlayDragons)
        {
            GameObject o = NGUITools.AddChild(PanelGrid, PanelItem);
            DragonSelection dz = o.GetComponent<DragonSelection>();
            dz.setDragon(d.ID);
            o.SetActive(true);
        }

        addBlanks();
        rendered = true;
        StartCoroutine("MenuHack");
    }

    public void addBlanks()
    {
        // A zero or negative BlankItemCount adds no blanks.
        for (int x = 0; x < BlankItemCount; x++)
        {
            GameObject o = NGUITools.AddChild(PanelGrid, blankItem);
            o.SetActive(true);
        }
    }

    private IEnumerator MenuHack()
    {
        // Waits 0.5 seconds before activating the grid.
        yield return new WaitForSeconds(0.5f);
        PanelGrid.SetActive(true);
    }
}
