// Stand-in for the LightningBolt asset (a renderer): it keeps the two ends of the bolt and draws nothing.
namespace DigitalRuby.LightningBolt
{
    public class LightningBoltScript : UnityEngine.MonoBehaviour
    {
        public UnityEngine.GameObject StartObject;
        public UnityEngine.GameObject EndObject;
    }
}
