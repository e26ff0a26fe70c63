/*
 * Prepares the inspector-listed packages in two passes. Awake writes each character package's name
 * into its CharacterData as SaveKey, for every listed package whether visible or not. Start then
 * registers only the visible character packages with the game data manager. Unity runs Awake on a
 * scene's objects before any Start, so every SaveKey is in place before registration begins.
 */
using UnityEngine;
using Core;
using System.Collections.Generic;

/// <summary>
/// Componant used to register the datas on the start
/// </summary>
public class GameDataRegisterer : MonoBehaviour
{
    /// <summary>
    /// references.
    /// </summary>
    public List<Package> packageList;

    /// <summary>
    /// Register all visible package datas.
    /// </summary>
    void Awake()
    {
        foreach (Package package in this.packageList)
        {
            // Packages that are not FitFlapPackage, and FitFlapPackages of a non-character type,
            // are skipped.
            if (package is FitFlapPackage)
            {
                FitFlapPackage fitFlapPackage = package as FitFlapPackage;
                if (fitFlapPackage.PackageType() == FitFlapPackage.TypeOfUnlockable.Character)
                {
                    // Assumes the first unlockable content of a character package is its
                    // CharacterData. The direct cast throws InvalidCastException if it is not.
                    CharacterData characterData = (CharacterData)fitFlapPackage.UnlockableContent[0];
                    characterData.SaveKey = fitFlapPackage.PackageName;
                }
            }
        }
    }

    /// <summary>
    /// Register all package.
    /// </summary>
    void Start()
    {
        foreach (Package package in this.packageList)
        {
            // Hidden packages keep the SaveKey set in Awake but are never registered.
            if (package.Visible)
            {
                if (package is FitFlapPackage)
                {
                    FitFlapPackage fitFlapPackage = package as FitFlapPackage;
                    if (fitFlapPackage.PackageType() == FitFlapPackage.TypeOfUnlockable.Character)
                    {
                        ServiceLocator<GameContext>.Instance.FitFlapGameDatasManager.RegisterCharacter(fitFlapPackage);
                    }
                }
            }
        }
    }
}
