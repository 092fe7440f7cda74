using System;
using System.Collections.Generic;
using System.IO;
using Intel.OBRORIO.DTO;
using Newtonsoft.Json;

namespace Intel.OBRORIO.LocalData
{
    /// <summary>
    /// The local data file under the user's application data.
    /// </summary>
    public interface IDatabaseFactory
    {
        void Read(object target);
        void Write(object source);
    }

    public class DatabaseFactory : IDatabaseFactory
    {
        private readonly string _dataFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OBRORIO", "obrorio.json");

        /// <summary>
        /// Fills the target from the file, when there is one.
        /// </summary>
        public void Read(object target)
        {
            if (File.Exists(_dataFile)) JsonConvert.PopulateObject(File.ReadAllText(_dataFile), target);
        }

        public void Write(object source)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_dataFile));
            File.WriteAllText(_dataFile, JsonConvert.SerializeObject(source, Formatting.Indented));
        }
    }

    /// <summary>
    /// The downloads, profiles and settings kept on this machine.
    /// </summary>
    public interface IDataContext
    {
        List<ItemDto> Downloads { get; }
        List<ProfileDto> Profiles { get; }
        Dictionary<string, string> Settings { get; }
        void Commit();
    }

    /// <summary>
    /// Read from the data file when created; Commit() writes it back.
    /// </summary>
    public class DataContext : IDataContext
    {
        private readonly IDatabaseFactory _factory;

        public DataContext(IDatabaseFactory factory)
        {
            Downloads = new List<ItemDto>();
            Profiles = new List<ProfileDto>();
            Settings = new Dictionary<string, string>();
            _factory = factory;
            _factory.Read(this);
        }

        public List<ItemDto> Downloads { get; private set; }
        public List<ProfileDto> Profiles { get; private set; }
        public Dictionary<string, string> Settings { get; private set; }

        public void Commit()
        {
            lock (this) _factory.Write(this);
        }
    }
}
