/*
 * Shows one contract's name and reliability with a choose button that sends the contract to the
 * shop singleton. The button is disabled while GameState reports that contract as active.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContractShopEntry : MonoBehaviour
{
  [Header("References")]
  [SerializeField] protected TMP_Text contractName;
  [SerializeField] protected TMP_Text contractReliability;
  [SerializeField] protected Button chooseButton;

  private Contract _contract;

  public void Setup(Contract contract)
  {
    // Kept so that Choose, which the button calls, knows which contract to send.
    _contract = contract;

    contractName.text = contract.name;
    contractReliability.text = contract.reliability.ToString();

    // Choosing the active contract again would start it over with an empty schedule
    chooseButton.interactable = !GTSingletonBehaviour<GameState>.I.IsContractActive(contract);
    chooseButton.onClick.AddListener(Choose);
  }

  public void Choose()
  {
    GTSingletonBehaviour<ContractShop>.I.ChooseContract(_contract);
  }

  public Button GetChooseButton()
  {
    return chooseButton;
  }
}
