/*
 * Area-selection popup. On start it adds one pooled ItemKhuVuc per table entry under the scroll
 * view, and each entry opens its destination when clicked.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIKhuVuc : PopupBasic
{
    [SerializeField]
    private Transform scrollKhuVuc;
    [SerializeField]
    private GameObject objItemKhuVucInstall;

    protected override void Start()
    {
        base.Start();

        // Each tuple holds the icon name, the display text with rich-text colour, and the path of
        // the object to open.
        var khuVucData = new List<(string, string, string)>
        {
            ("ChoTroi", "Hoa Lư<br><color=#32C932>Chợ Trời</color>", "ChoTroi"),
        };

        foreach (var khuVuc in khuVucData)
        {
            var (namePrefab, name, pathAction) = khuVuc;
            var obj = PoolManager.instance.CreateObj("ItemKhuVuc", objItemKhuVucInstall, scrollKhuVuc);
            var itemKV = obj.GetComponent<ItemKhuVuc>();

            itemKV.SetInfo(namePrefab, name, () =>
            {
                // The popup closes before the destination is looked up.
                Close();
                // target is the loaded object, and an unknown path just closes this popup.
                var target = ScripTableManager.instance.GetObject(pathAction);
                if (target == null) return;
                // Objects that are popups go through PopupManager; anything else is spawned by
                // PoolManager with no parent.
                if (target.GetComponent<PopupBasic>() != null)
                {
                    PopupManager.instance.CreateObj(pathAction, target);
                }
                else
                {
                    PoolManager.instance.CreateObj(pathAction, target, null);
                }
            });
        }
    }
}
