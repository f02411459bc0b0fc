/*
 * Overrides the UNet proximity checker so OnCheckObserver rejects every new connection, while
 * serialisation passes through to the base class.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ProxChecker : NetworkProximityChecker{
    public override bool OnCheckObserver(NetworkConnection newObserver){
        return false;
    }

    void UNetVersion (){
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll){
        bool included = false;
        bool result = base.OnSerialize(writer,forceAll);

        // included is always false, so this returns the base result.
        return included | result;
    }

    public override void OnDeserialize (NetworkReader reader, bool initialState){
        base.OnDeserialize(reader,initialState);
    }
}
