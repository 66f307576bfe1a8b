/*
 * Task step that refreshes the injected sales system and completes on both success and failure,
 * logging an error only on failure.
 */
using zaltanix.corebase;
using zaltanix.taskmanager;
using UnityEngine;
using Zenject;
using zaltanix.inapp;

public class TaskRefreshSales : Task
{
    [Inject]
    private SalesSystem sales;

    protected override void DoStart()
    {
        sales.Refresh(delegate { Complete(); } , delegate
        {
            Complete();
            Debug.LogError("no se refrescaron las sales");
        });
    }
}
