using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Menu events for tracking, and the view handlers that keep which menu view is shown.
/// </summary>
public class EventManager
{
    public enum EventTypes
    {
        NotUseEventClick_Start_Load = 500,
        ShowMenuTower_FunnelView = 600,
        ShowMenu_MonsterInfo = 601,
        ShowMenu_SelectEmptyTile = 602,
    }

    public static readonly List<EventViewHandler> viewHandlers = new List<EventViewHandler>();

    public static void TriggerEvent(int eventId)
    {
        Debug.Log("Event: " + eventId);
    }

    public static EventViewHandler GetViewHandler(int index)
    {
        return viewHandlers[index];
    }
}

public static class EventsId
{
    public const int HOME_ShowBottomBar = 100;
}
