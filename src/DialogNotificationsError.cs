/*
 * Holds the title and description labels that DialogNotifications fills before opening this error
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogNotificationsError : GenericDialog
{
    public Text labelTitle;
    public Text labelDescription;
}
