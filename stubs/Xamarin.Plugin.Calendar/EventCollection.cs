// Stands in for Xamarin.Plugin.Calendar (Xamarin.Plugin.Calendar.Models.EventCollection): the events of a calendar,
// kept per day.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Xamarin.Plugin.Calendar.Models
{
    public class EventCollection : Dictionary<DateTime, ICollection>
    {
    }
}
