/*
 * Sends the player into the tower. If the local player has fewer characters than
 * config.minCharsToEnterTower, it opens the tower tutorial menu after InitAsInsuficientChars;
 * otherwise it opens the tower menu. In both cases the task completes right after the menu switch.
 */
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.Tower;
using Zaltanix.Rings.Tower.UI;
using Zaltanix.Rings.UI;
using zaltanix.corebase;
using UnityEngine;
using Zenject;

public class TaskEnterTower : zaltanix.taskmanager.Task
{
    public TowerConfig config;

    [Inject(Id = "localplayer")] private IGameDynamicModel gameModel;

    protected override void DoStart()
    {
        RingsGameDynamicModel localPlayer = (RingsGameDynamicModel) gameModel;
        int chars = localPlayer.GetCharacterCount();

        if (localPlayer.GetCharacterCount() < config.minCharsToEnterTower)
        {
            var tower = MenuProvider.GetMenu<TowerTutorial>(TYPE_MENU.TowerTutorialMenu);
            tower.InitAsInsuficientChars();
            MenuProvider.GoNextMenu(tower);
            Complete();
        }
        else
        {
            TowerMenu tower = MenuProvider.GetMenu<TowerMenu>(TYPE_MENU.TowerMenu);
            MenuProvider.GoNextMenu(tower);
            Complete();
        }
    }
}
