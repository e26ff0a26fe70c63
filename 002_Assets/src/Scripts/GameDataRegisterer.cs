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
            if (package is FitFlapPackage)
            {
                FitFlapPackage tmpPackage = package as FitFlapPackage;
                if (tmpPackage.PackageType() == FitFlapPackage.TypeOfUnlockable.Character)
                {
                    CharacterData caracterData = (CharacterData)tmpPackage.UnlockableContent[0];
                    caracterData.SaveKey = tmpPackage.PackageName;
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
            if (package.Visible)
            {
                if (package is FitFlapPackage)
                {
                    FitFlapPackage tmpPackage = package as FitFlapPackage;
                    if (tmpPackage.PackageType() == FitFlapPackage.TypeOfUnlockable.Character)
                    {
                        ServiceLocator<GameContext>.Instance.FitFlapGameDatasManager.RegisterCharacter(tmpPackage);
                    }
                }
            }
        }
    }
}
