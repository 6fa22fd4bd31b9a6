/*
 * Holds private lists of data types, country and continent location info, and continents; it
 * declares no methods or properties.
 */
using Assets.Content.Scripts.System.ServerProvider.SQLite;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Content.Scripts.System
{
    public class DataDictionary
    {
        List<DataType> dataType;
        List<LocationInfo> countrysList;
        List<LocationInfo> continentsList;
        List<Continents> continents;
    }
}
