/*
 * Declares the hooks a machine behaviour supplies for setup, per-tick processing and resource
 * input and output, plus the enums for machine kinds, resource kinds and player zones.
 */
using UnityEngine;
using UnityEngine.UI;

public interface IMachineBehaviour
{
    void Config(Machine m);

    void OnUpdateProcess();

    void OnSetResource(Resource resource);

    ResourceType OnGetResource();

}


public enum MachineType { Forge, Cauldron, MagicCircle }
public enum ResourceType { Void, Stone, Crystal, Iron, EnchantedStone, ImprovedCrystal,IronShield, IronGear, Energy, Jewel, Cat, Carrot, Dove }
public enum Zones { Void, Machines, MaterialsTable, Mecha }
