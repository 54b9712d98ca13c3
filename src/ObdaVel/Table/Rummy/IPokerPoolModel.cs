/*
 * Holds scene transforms for the discard pool and draw heap, plus arrays of layer transforms for
 * their card counts. The remaining methods pick or swap a layer based on a card count.
 */
using UnityEngine;

namespace ObdaVel.Table.Rummy
{
    public interface IPokerPoolModel
    {
        void SetPokerPoolPoint(Transform tfPokerPoolPoint);

        Transform GetPokerPoolPoint();

        void SetPokerHeapPoint(Transform tfPokerHeapPoint);

        Transform GetPokerHeapPoint();

        void SetPokerHeapNumLayers(Transform[] tfPokerHeapNumLayers);

        Transform[] GetPokerHeapNumLayers();

        void SetPokerPoolNumLayers(Transform[] tfPokerPoolNumLayers);

        Transform[] GetPokerPoolNumLayers();

        /// <summary>
        /// Only a setter exists for the heap count transform; this interface offers no getter for
        /// it.
        /// </summary>
        void SetPokerHeapNum(Transform tfPokerHeapNum);

        Transform ChangePokerNumLayer(TablePokerType type, int poolNum);

        int GetCurPokerPoolNumLayer();

        Transform GetPokerNumLayerAfterPostPoker(int pokerNum);

        void ChangePokerNumLayerAfterPostPoker(Transform tfPokerPoolNumLayer);
    }
}
