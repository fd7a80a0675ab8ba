/*
 * A Unity asset that stores serialized tables as bytes and rebuilds a list of contract objects on
 * request.
 */
using Assets.Game.Tools;
using Assets.GameIntegration.Core;
using Assets.GameIntegration.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.GameIntegration.GoogleSheets
{
    public class DataBaseInternal : ScriptableObject
    {
        public string SheetId;
        public string CodePath;

        public DataBaseTable[] Tables;

        public List<T> LoadData<T>() where T : ISerialize, new()
        {
            string contractName = typeof(T).Name;
            // The table is chosen by the contract type's short name, so each TableName must match
            // a class name exactly.
            DataBaseTable table = LinqTool.FirstOrDefault(Tables, p => p.TableName == contractName);
            return SerializeHelper.DeSerialize<T>(table.Data);
        }
    }

    [Serializable]
    public class DataBaseTable
    {
        public string TableName;
        public int Id;
        public byte[] Data;
    }
}
