/*
 * Time-based cauldron behaviour for a Machine. Once a valid input is loaded, it advances by frame
 * time to the recipe's processing time and upgrades the resource. It then keeps cooking until an
 * extra deadline, where it damages the resource and stops. Taking the resource out before it is
 * ready also damages it. Config reads the machine's recipe, so it has to run after the recipe is
 * assigned, as Machine.ConfigMachine does.
 */
using UnityEngine;

public class ICauldron : IMachineBehaviour
{
    Machine _machine;
    private float extraTime;
    private bool productReady;


    public void Config(Machine m)
    {
        _machine = m;
        SetExtraTime(0.5f);
        productReady = false;
        _machine.GetComponent<SoundForge>().listenSound = false;

    }

    public void SetExtraTime(float extra)
    {
        extra = Mathf.Clamp(extra, 0.0f, 1.0f);
        // With the default extra of 0.5 and a 10-second recipe, extraTime is (1 + 0.5) * 10 = 15
        // seconds.
        extraTime = (1 + extra) * _machine.recipe.procesingTime;
    }

    public ResourceType OnGetResource()
    {
        if (_machine.state == MachineState.Idle && _machine.currentResource != null)
        {
            ResourceType tmp = _machine.currentResource.type;
            _machine.currentResource = null;
            return tmp;
        }
        else if (_machine.state == MachineState.Working)
        {
            // Removing a resource mid-cook damages it unless it is already upgraded; between the
            // processing time and extraTime it comes out intact.
            if (!productReady)
                _machine.currentResource.Damage();
            ResourceType tmp = _machine.currentResource.type;
            _machine.currentResource = null;
            _machine.state = MachineState.Idle;
            _machine.GetComponent<SoundForge>().listenSound = false;
            return tmp;
        }
        return ResourceType.Void;
    }

    public void OnSetResource(Resource resource)
    {
        productReady = false;
        _machine.currentResource = resource;
        // Resumes from the resource's stored progress rather than from zero.
        _machine.currentTime = _machine.currentResource.CurrentProgress;
    }

    public void OnUpdateProcess()
    {
        switch (_machine.state)
        {
            case MachineState.Idle:

                // After a finished cook the resource holds the output type, which fails
                // IsValidInput, so it is not cooked again.
                if (_machine.currentResource != null && _machine.recipe.IsValidInput(_machine.currentResource.type))
                {
                    _machine.ShowProgressBar(true);
                    _machine.state = MachineState.Working;
                    _machine.GetComponent<SoundForge>().listenSound = true;
                    _machine.isBusy = true;
                }
                break;

            case MachineState.Working:

                if (_machine.recipe.needsOperator)
                {
                    if (_machine.hasOperator)
                    {
                        ProcessResource(Time.deltaTime);
                    }
                }
                else
                {
                    ProcessResource(Time.deltaTime);
                }

                break;

            case MachineState.Disabled:
                break;

            default:
                break;
        }
    }

    public void ProcessResource(float dt)
    {
        _machine.currentTime += dt;
        _machine.currentResource.SetProgress(_machine.currentTime);

        // The window from procesingTime to extraTime keeps the product ready: the bar stays full
        // and the upgrade is applied once, guarded by productReady.
        if (_machine.currentTime >= _machine.recipe.procesingTime && _machine.currentTime < extraTime)
        {
            _machine.currentResource.SetProgress(_machine.recipe.procesingTime);

            if (!productReady)
            {
                productReady = true;
                _machine.currentResource.type = _machine.recipe.outputResource;
                _machine.currentResource.sprite.sprite = GameManager.instance.GetUpgradeSprite(_machine.currentResource.type);
            }
        }
        else if (_machine.currentTime >= extraTime)
        {
            // Past extraTime the resource is damaged and given the output type, and the machine
            // returns to Idle with the resource still inside.
            _machine.currentTime = 0;
            _machine.isBusy = false;

            _machine.currentResource.Damage();
            _machine.currentResource.type = _machine.recipe.outputResource;
            _machine.currentResource.sprite.sprite = GameManager.instance.GetUpgradeSprite(_machine.currentResource.type);
            _machine.state = MachineState.Idle;
            _machine.GetComponent<SoundForge>().listenSound = false;
        }
    }
}
