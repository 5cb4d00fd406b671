/*
 * Holds one day of the daily login gift: its day number, chip and bonus amounts, and whether it
 * was received and whether it is today.
 */
using UnityEngine;

public class DailyGiftEntity
{
    public int numDay;
    public int chip;
    public int chipBonus;
    public bool isRecv;
    public bool isToday;

    public DailyGiftEntity(int numDay, int chip, int chipBonus, bool isRecv, bool isToday){
        this.numDay = numDay;
        this.chip = chip;
        this.chipBonus = chipBonus;
        this.isRecv = isRecv;
        this.isToday = isToday;
    }
}
