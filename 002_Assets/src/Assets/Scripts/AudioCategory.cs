/*
 * Numbers four audio categories 0 to 3, so Count equals 4.
 */
using UnityEngine;

public enum AudioCategory
{
    None = -1,

    Music = 0,
    Sfx,
    Menu,
    Gui,

    Count
};
