/*
 * A station that holds at most one Resource and delegates its processing rules to an
 * IMachineBehaviour chosen by machine type. Start asks GameManager for that behaviour and the
 * matching recipe. Update then calls the behaviour each frame and refreshes the progress bar while
 * it is shown. Players load a resource through SetResource, take it back through GetResource and
 * drive the forge through Interact. MachineRecipe describes one input, one output and a processing
 * time.
 */
using UnityEngine;
using UnityEngine.UI;

public enum MachineState
{
    Idle,
    Working,
    Disabled
}

public class Machine : MonoBehaviour
{
    public MachineType type;
    public MachineRecipe recipe;
    public Resource currentResource;

    public float currentTime;
    public bool isBusy, hasOperator;
    public MachineState state;
    public IMachineBehaviour machineBehaviour;
    public bool Interacting;

    public Image progressBar;
    bool showProgress;

    void Start()
    {
        ConfigMachine();
    }

    void Update()
    {
        // A rejected recipe leaves recipe null, and then the behaviour is never updated.
        if (recipe != null)
        {
            machineBehaviour.OnUpdateProcess();
        }

        if (showProgress)
            progressBar.fillAmount = BarPercentage();
    }

    public void ShowProgressBar(bool valor)
    {
        // Toggles the bar's parent object, so the whole bar frame appears and disappears together.
        progressBar.transform.parent.gameObject.SetActive(valor);
        showProgress = valor;
    }

    public void ConfigMachine()
    {
        // Order matters: the recipe is assigned before Config because the cauldron computes its
        // extra time from it.
        machineBehaviour = GameManager.instance.GetMachineInterface(type);
        ConfigRecipe(GameManager.instance.GetMachineRecipe(type));
        machineBehaviour.Config(this);
        currentTime = 0;
        isBusy = hasOperator = false;
        state = MachineState.Idle;
    }

    public void ConfigRecipe(MachineRecipe recipe)
    {
        // A recipe for another machine type is logged and ignored, keeping the previous recipe.
        if (recipe.requiredMachine != type)
        {
            Debug.Log("Esta receta no puede utilizarse en esta máquina");
            return;
        }
        this.recipe = recipe;
    }

    public void ProcessResource(float dt)
    {
        currentTime += dt;

        if (currentTime >= recipe.procesingTime)
        {
            currentTime = 0;
            isBusy = false;
            currentResource.type = recipe.outputResource;
            currentResource.sprite.sprite = GameManager.instance.GetUpgradeSprite(currentResource.type);
            state = MachineState.Idle;
        }
    }

    public bool SetResource(Resource resource)
    {
        // Loading succeeds only into an Idle, empty machine; otherwise it logs and returns false.
        if (state == MachineState.Idle)
        {
            if (currentResource == null)
            {
                machineBehaviour.OnSetResource(resource);
            }
            else
            {
                Debug.Log("Esta máquina ya tiene un recurso");
                return false;
            }
        }
        else
        {
            Debug.Log("Esta máquina se encuentra ocupada o desabilitada");
            return false;
        }
        return true;
    }

    public ResourceType GetResource()
    {
        // The bar is hidden before the behaviour decides what to return, even when it returns
        // Void.
        ShowProgressBar(false);
        return machineBehaviour.OnGetResource();
    }

    public void PlayBadAnimation()
    {
    }

    public void PlayGoodAnimation()
    {
    }

    public void Interact()
    {
        Interacting = true;
    }

    public float BarPercentage()
    {
        // Reads progress from the resource, not from currentTime: 7.5 of a 15-unit recipe shows
        // 0.5, and values outside that range clamp to 0 or 1.
        return Mathf.Clamp(currentResource.CurrentProgress/recipe.procesingTime,0.0f,1.0f);
    }
}

[SerializeField]
public class MachineRecipe
{
    public MachineType requiredMachine { get; private set; }
    public ResourceType inputResource { get; private set; }
    public ResourceType outputResource { get; private set; }
    public ResourceType Type
    {
        get { return outputResource; }
    }
    public float procesingTime { get; private set; }
    public bool needsOperator { get; private set; }

    //Contructor

    public MachineRecipe(MachineType requiredMachine,ResourceType inputResource, ResourceType outputResource, float procesingTime = 5.0f, bool needsOperator = false)
    {
        this.requiredMachine = requiredMachine;
        this.inputResource = inputResource;
        this.outputResource = outputResource;
        this.procesingTime = procesingTime;
        this.needsOperator = needsOperator;
    }

    public bool IsValidInput(ResourceType resource)
    {
        return resource == inputResource;
    }

    public bool IsValidMachine(MachineType machina)
    {
        return machina == requiredMachine;
    }
}
