/*
 * Interaction-driven forge behaviour for a Machine. Progress does not follow time; it rises by one
 * for each Machine.Interact call seen while Working. The resource is upgraded when that count
 * reaches the recipe's processing time. Removing the resource never damages it.
 */
using UnityEngine;

public class IForge : IMachineBehaviour
{
    Machine _machine;

    public void Config(Machine m)
    {
        _machine = m;
    }

    public ResourceType OnGetResource()
    {
        if (_machine.currentResource == null)
            return ResourceType.Void;

        // Taking the resource mid-work just drops the machine back to Idle; the progress already
        // stored on the resource is restored by OnSetResource if it is loaded again.
        if (_machine.state == MachineState.Working)
            _machine.state = MachineState.Idle;

        ResourceType tmp = _machine.currentResource.type;
        _machine.currentResource = null;

        return tmp;
    }

    public void OnSetResource(Resource resource)
    {
        _machine.currentResource = resource;
        _machine.currentTime = _machine.currentResource.CurrentProgress;
    }

    public void OnUpdateProcess()
    {
        switch (_machine.state)
        {
            case MachineState.Idle:

                if (_machine.currentResource != null && _machine.recipe.IsValidInput(_machine.currentResource.type))
                {
                    _machine.ShowProgressBar(true);
                    _machine.state = MachineState.Working;
                    _machine.isBusy = true;
                }
                break;

            case MachineState.Working:

                if (_machine.recipe.needsOperator)
                {
                    if (_machine.hasOperator)
                    {
                        // The 1.0 is added per interaction, not per second, so the 15-unit forge
                        // recipe needs 15 interactions.
                        ProcessResource(1.0f);
                    }
                }
                else
                {
                    ProcessResource(1.0f);
                }

                break;

            case MachineState.Disabled:
                break;

            default:
                break;
        }
    }

    public void ProcessResource(float multiplier)
    {
        if (_machine.Interacting)
        {
            _machine.currentTime += multiplier;
            // Clearing the flag means several Interact calls within one frame still add only one.
            _machine.Interacting = false;
            _machine.currentResource.SetProgress(_machine.currentTime);
        }

        // This is checked on every Working frame, so a resource loaded with progress already at
        // the target finishes without an interaction.
        if (_machine.currentTime >= _machine.recipe.procesingTime)
        {
            _machine.currentResource.SetProgress(_machine.recipe.procesingTime);
            _machine.currentResource.type = _machine.recipe.outputResource;
            _machine.currentResource.sprite.sprite = GameManager.instance.GetUpgradeSprite(_machine.currentResource.type);
            _machine.currentTime = 0;
            _machine.isBusy = false;
            _machine.state = MachineState.Idle;
        }
    }
}
