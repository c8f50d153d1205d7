/// <summary>
/// Shared enumerations; InputsEnum names are turned into strings to look up Inputs.Actions, so
/// renaming a member changes its key.
/// </summary>
[System.Serializable] public enum InputsEnum { Debug, Cheat, Reset, TP, temp, Save, Load, Close, Forward, Back, W, A, S, D, Shift, Ctrl, Alt, MouseLock, WheelUp, WheelDown, N1, N2, N3, N4, N5, N6, N7, N8, N9, N0, Act0, Act1, Jump, Crouch, Interact, Drop, Inventory, StatsSystem, Craft, BackpackDrop }
public enum Return { none = -1, part, full }
/// <summary>
/// StatsMenu and StatsMain move between Menu, Cutscene, Playing and Paused.
/// </summary>
public enum GameStates { na, Menu, Cutscene, Playing, Paused, Finish }
public enum EntityAnim { na, Idle, Walk, Run, Act0, Act1 }
public enum BotState { na, Idle, Walk, Danger }
public enum DeathReason { na, BodyIssue, Invironment, Animal, Green, Effect }
public enum Tabs { Tools, Aid, Stations, Materials }
public enum WalkSound { na, Walk, Run, WalkWater, RunWater }
