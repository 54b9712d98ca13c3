/*
 * Declares the login award model: an adder taking LoginAwardData, getters for step, chips,
 * GetFbAdd and first-get flag, plus timeout accessors.
 */
using UnityEngine;

namespace Gaple.Lobby
{
    public interface ILoginAwardDataModel
    {
        void AddLoginAwardData(LoginAwardData loginAwardData);
        int GetStep();
        string GetChips();
        string GetFbAdd();
        bool IsFristGet();
        void SetCurOutTime(int outTime);
        int GetCurOutTime();
    }
}
