/*
 * A ScriptableObject installer asset that runs a list of other ScriptableObject installers into
 * the same container, in list order, so several installer assets can be bound as one.
 */
using System.Collections.Generic;

using UnityEngine;

using Zenject;

[CreateAssetMenu(fileName = "GroupInstaller", menuName = "Installers/GroupInstaller")]
public class GroupInstaller : ScriptableObjectInstaller
{
    [SerializeField]
    private List<ScriptableObjectInstaller> _scriptableObjectInstallers = new List<ScriptableObjectInstaller>();

    public override void InstallBindings()
    {
        foreach (var installer in _scriptableObjectInstallers)
        {
            Container.Install(installer);
        }
    }
}
