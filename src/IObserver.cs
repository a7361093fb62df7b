/*
 * Single Update callback taking an untyped source and EventArgs, for observer-style notification.
 */
using System;
using Agilent.SA.Physics;
using Agilent.SA.MAC;
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
    public interface IObserver
    {
        void Update(Object source, EventArgs args);
    }
}
