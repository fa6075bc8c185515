/*
 * Runs named actions frame by frame in engine time. AddAction calls the action's start at once, then
 * every frame adds the frame's time (Time.deltaTime for Timescale, Time.unscaledDeltaTime for
 * IgnoreTimescale) and calls its update. An Allways action runs until RemoveAction takes it away; a
 * TimeLimit action ends by itself once its time has passed, calling finish after its last update.
 * RemoveAction takes every action of that name away without calling finish.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MyTimer : Singleton<MyTimer>
{
    public enum TimerType
    {
        IgnoreTimescale,
        Timescale
    }

    public enum ActionType
    {
        Allways,
        TimeLimit
    }

    public class ActionInfo
    {
        public string name;
        public TimerType timerType;
        public ActionType actionType;
        public UnityAction startAction;
        public UnityAction updateAction;
        public UnityAction finishAction;
        public float time;
        public float useTime;

        public ActionInfo(string name, TimerType timerType, ActionType actionType, UnityAction startAction, UnityAction updateAction, UnityAction finishAction = null, float time = 0f)
        {
            this.name = name;
            this.timerType = timerType;
            this.actionType = actionType;
            this.startAction = startAction;
            this.updateAction = updateAction;
            this.finishAction = finishAction;
            this.time = time;
        }
    }

    private List<ActionInfo> actions = new List<ActionInfo>();

    public void AddAction(ActionInfo action)
    {
        action.useTime = 0f;
        actions.Add(action);
        if (action.startAction != null)
        {
            action.startAction();
        }
    }

    public void RemoveAction(string name)
    {
        actions.RemoveAll(action => action.name == name);
    }

    void Update()
    {
        // Callbacks may add or remove actions: run over a copy and skip those removed meanwhile.
        ActionInfo[] running = actions.ToArray();
        foreach (ActionInfo action in running)
        {
            if (!actions.Contains(action))
            {
                continue;
            }
            action.useTime += action.timerType == TimerType.IgnoreTimescale ? Time.unscaledDeltaTime : Time.deltaTime;
            if (action.updateAction != null)
            {
                action.updateAction();
            }
            if (action.actionType == ActionType.TimeLimit && action.useTime >= action.time && actions.Contains(action))
            {
                actions.Remove(action);
                if (action.finishAction != null)
                {
                    action.finishAction();
                }
            }
        }
    }
}
