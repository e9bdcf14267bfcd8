// Stand-in for UnityEngine's AddComponentMenu attribute (Unity engine, not available here): the editor menu
// entry of a component; nothing reads it here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
