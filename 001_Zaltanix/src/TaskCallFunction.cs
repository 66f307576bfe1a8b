/*
 * Task that opens the campaign menu panel when started and completes at once.
 */
using zaltanix.taskmanager;
using UnityEngine;

public class TaskCallFunction : Task
{
    public CampaingMenu menuCampaign;

    protected override void DoStart()
    {
        menuCampaign.OpenPanel();
        Complete();
    }
}
