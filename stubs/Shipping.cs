// A stand-in of the store host's shipping gateways, kept in memory: the store's database is not rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;
using CommerceBuilder.Common;

namespace CommerceBuilder.Shipping
{
    public abstract class ShippingProviderBase
    {
        public abstract void Initialize(Dictionary<string, string> configData);
    }

    public class ShipGateway
    {
        private Dictionary<string, string> _configData = new Dictionary<string, string>();

        public int Id { get; set; }
        public Store Store { get; set; }
        public string Name { get; set; }
        public string ClassId { get; set; }
        public bool Enabled { get; set; }

        public void UpdateConfigData(Dictionary<string, string> configData)
        {
            _configData = new Dictionary<string, string>(configData);
        }

        public ShippingProviderBase GetProviderInstance()
        {
            var provider = (ShippingProviderBase)Activator.CreateInstance(Type.GetType(ClassId, true));
            provider.Initialize(new Dictionary<string, string>(_configData));
            return provider;
        }
    }

    public interface IShipGatewayRepository
    {
        ShipGateway Load(int id);
        IList<ShipGateway> LoadForClassId(string classId);
        void Save(ShipGateway shipGateway);
        void Delete(ShipGateway shipGateway);
    }

    public class MemoryShipGatewayRepository : IShipGatewayRepository
    {
        private readonly List<ShipGateway> _gateways = new List<ShipGateway>();
        private int _lastId;

        public ShipGateway Load(int id)
        {
            return _gateways.FirstOrDefault(g => g.Id == id);
        }

        public IList<ShipGateway> LoadForClassId(string classId)
        {
            return _gateways.Where(g => g.ClassId == classId).ToList();
        }

        public void Save(ShipGateway shipGateway)
        {
            if (shipGateway.Id == 0)
            {
                shipGateway.Id = ++_lastId;
                _gateways.Add(shipGateway);
            }
        }

        public void Delete(ShipGateway shipGateway)
        {
            _gateways.RemoveAll(g => g.Id == shipGateway.Id);
        }
    }
}
