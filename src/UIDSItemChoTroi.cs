/*
 * Shows one page of market listings on a fixed set of card objects and handles paging. At Start it
 * collects the UIItemChoTroi cards placed under dsItems and hides them. GetDSItems requests the
 * page held in currentPage, stores its items and the page count, and wraps the callback-style
 * request in a UniTask. LoadDSItem then copies the stored items onto the cards and updates the
 * page label and the arrows. The page buttons change currentPage and run the same fetch and load,
 * rolling the page back if the fetch fails.
 */
using Common;
using Cysharp.Threading.Tasks;
using Proyecto26;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIDSItemChoTroi : MonoBehaviour
{
    [SerializeField] private Transform   dsItems;
    [SerializeField] private Button btnNext;
    [SerializeField] private Button btnPrev;
    [SerializeField] private TextMeshProUGUI txtPage;

    /// <summary>
    /// These are the card objects found in the scene, not created at runtime. If a page has more
    /// items than there are cards, the extra items are not shown.
    /// </summary>
    private List<UIItemChoTroi> listObjItem = new List<UIItemChoTroi>();
    private List<SellingItemInfoModel> sellingItems = new List<SellingItemInfoModel>();
    int currentPage = 1;
    /// <summary>
    /// Page size sent to the server, which also sets the divisor for the page count.
    /// </summary>
    int size = 15;
    int totalPage = 1;

    private void Start()
    {
        btnNext.onClick.AddListener(NextPage);
        btnPrev.onClick.AddListener(PrevPage);

        foreach(var itemCard in dsItems.GetComponentsInChildren<UIItemChoTroi>()) {
            listObjItem.Add(itemCard);
            itemCard.gameObject.SetActive(false);
        }
        // Setting the arrows here disables both while there is one page, until data arrives.
        SetUINextPrev();

    }

    public UniTask<MarketSellItemsWrapper> GetDSItems()
    {
        // currentPage is read when the request is built, so the paging handlers change it before
        // calling this method.
        CustomRequestHelper request = new CustomRequestHelper($"/market/listMarketItem?page={currentPage}&size={size}")
        {
            EnableAuthorizationHeader = true
        };
        // The completion source turns the promise callbacks into a UniTask that callers can await
        // or chain with ContinueWith.
        var tcs = new UniTaskCompletionSource<MarketSellItemsWrapper>();
        RestClient.Get<MarketSellItemsWrapper>(request)
            .Then(response =>
            {
                sellingItems = new List<SellingItemInfoModel>(response.items);
                // Rounds up, with one page at least: Total 30 with size 15 gives 2 pages, 31 gives 3,
                // and Total 0 gives 1.
                totalPage = (response.pagination.Total - 1) / size + 1;
                tcs.TrySetResult(response);
            })
            .Catch(error =>
            {
                tcs.TrySetException(error);
            });
        return tcs.Task;
    }

    public void LoadDSItem()
    {
        // With 2 pages on page 1, the label reads "1/2".
        txtPage.text = $"{currentPage}/{totalPage}";
        for (int i = 0; i < listObjItem.Count; i++)
        {
            // Cards beyond the number of returned items are hidden, so a short last page leaves no
            // stale entries.
            if (i < sellingItems.Count)
            {
                SellingItemInfoModel item = sellingItems[i];
                listObjItem[i].SetInfo(item);
                listObjItem[i].gameObject.SetActive(true);
            }
            else
            {
                listObjItem[i].gameObject.SetActive(false);
            }
        }
        SetUINextPrev();
    }

    // Event
    public void NextPage()
    {
        currentPage++;
        // The arrow stays disabled until the page loads or fails, so repeated clicks cannot skip
        // pages mid-request.
        btnNext.interactable = false;
        GetDSItems().ContinueWith(_ =>
        {
            LoadDSItem();
        }).Forget(error =>
        {
            // The page stays as it was, and the arrows are reset for another try.
            currentPage--;
            LoadDSItem();
            if (error is RequestException reqEx) PopupManager.instance.ShowReqExMessage(reqEx);
        });
    }

    void PrevPage()
    {
        // Same steps as NextPage in the other direction. On failure the page number goes back up.
        currentPage--;
        btnPrev.interactable = false;
        GetDSItems().ContinueWith(_ =>
        {
            LoadDSItem();
        }).Forget(error =>
        {
            currentPage++;
            LoadDSItem();
            if (error is RequestException reqEx) PopupManager.instance.ShowReqExMessage(reqEx);
        });
    }

    void SetUINextPrev()
    {
        // On page 3 of 3, only the previous arrow is enabled. On page 1 of 1, both are disabled.
        btnNext.interactable = currentPage < totalPage;
        btnPrev.interactable = currentPage > 1;
    }

    /// <summary>
    /// Every card gets the action, including hidden cards, which cannot be clicked.
    /// </summary>
    public void SetActionOnClickItem(UnityAction<SellingItemInfoModel> action)
    {
        foreach (var item in listObjItem)
        {
            item.AddAction(action);
        }
    }
}
