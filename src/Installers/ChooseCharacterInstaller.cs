/*
 * A scene installer whose binding method is empty, so it adds no bindings.
 */
using UnityEngine;
using Zenject;

namespace Installers
{
    public class ChooseCharacterInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
        }
    }
}
