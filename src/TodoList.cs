using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The to-do list on the wall: shows the active quests and two story lines, and claims complete
/// quests while it is in view focus, putting the next quest in each claimed slot.
/// </summary>
public class TodoList : Furniture
{
    public static TodoList todoList;

    // One for each active quest slot.
    public List<QuestText> questTexts;
    public QuestText topStoryText, bottomStoryText;

    private bool claiming;
    private float crossoutDuration = 1f;
    private float fadeDuration = 1f;

    protected override void Awake()
    {
        base.Awake();
        todoList = this;
    }

    public override void FocusableUpdate()
    {
        base.FocusableUpdate();
        if (claiming)
        {
            return;
        }
        ShowQuests();
        if (FocusController.viewFocus == this && QuestControl.ThereAreCompleteAndUnclaimedQuests())
        {
            StartCoroutine(ClaimQuests());
        }
    }

    void ShowQuests()
    {
        List<Quest> activeQuests = QuestControl.questControl.activeQuests;
        for (int i = 0; i < questTexts.Count; i++)
        {
            questTexts[i].SetText(activeQuests[i].GetDescription());
            questTexts[i].SetClaimed(QuestControl.CompleteAndClaimedQuest(activeQuests[i].id));
        }
        topStoryText.SetText(Quest.GetStoryQuest(true));
        bottomStoryText.SetText(Quest.GetStoryQuest(false));
    }

    IEnumerator ClaimQuests()
    {
        claiming = true;
        List<Quest> activeQuests = QuestControl.questControl.activeQuests;
        for (int i = 0; i < activeQuests.Count; i++)
        {
            if (QuestControl.CompleteAndUnclaimedQuest(activeQuests[i].id))
            {
                QuestControl.ClaimQuest(activeQuests[i].id);
                StatusButtonControl.AddMoneyThenSave(0, activeQuests[i].reward);
                questTexts[i].StartCrossoutAnimation(crossoutDuration);
            }
        }
        yield return new WaitForSeconds(crossoutDuration);
        ShowQuests();

        // The new line goes in while the fade is at its faintest, halfway through.
        int index;
        while (QuestControl.questControl.NewQuestAvailable(out index))
        {
            questTexts[index].StartFadeOutAnimation(fadeDuration);
            yield return new WaitForSeconds(fadeDuration / 2);
            QuestControl.questControl.SetActiveQuest(QuestControl.questControl.GetNextAvailableQuest(), index);
            ShowQuests();
        }
        claiming = false;
    }

    public override status GetStatus(out string text, out bool noShow)
    {
        noShow = false;
        text = "";
        return QuestControl.ThereAreCompleteAndUnclaimedQuests() ? status.notification : status.none;
    }
}
