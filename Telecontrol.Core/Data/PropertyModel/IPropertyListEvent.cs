/*
 * Exposes one event that hands a list of CProperty objects to its subscribers.
 */
using System.Collections.Generic;
using System;

namespace TelecontrolCore.Data.PropertyModel
{
    public interface IPropertyListEvent
    {
        event Action<List<CProperty>> ShowProperties;
    }
}
