/*
 * Groups event names under one event type and flags whether it has alert priority.
 */
using System.Collections.Generic;

namespace melsaTor.BusylightManager
{
    public class BusylightEventType
    {

        public List<string> EventNames { get; set; } = new List<string>();
        public bool IsAlertPriority { get; set; } = false;
    }
}
