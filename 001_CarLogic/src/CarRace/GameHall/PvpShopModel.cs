/*
 * Holds one shared, lazily created instance with two callback slots for the PvP shop: a buy-result
 * handler that receives a string-to-int dictionary, and a buy-click handler. Callers assign and
 * invoke the delegates themselves.
 */
using System;
using System.Collections.Generic;

namespace CarRace.GameHall
{
    class PvpShopModel
    {
        private static PvpShopModel _instance = null;
        private Action<Dictionary<string, int>> _buyResponse;
        private Action _onClickBuy;

        /// <summary>
        /// Created on first read. The setter can replace the instance or set it to null; the next
        /// read then creates a fresh one with both callback slots empty.
        /// </summary>
        public static PvpShopModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PvpShopModel();
                }
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        public Action<Dictionary<string, int>> BuyResponse
        {
            get { return _buyResponse; }
            set { _buyResponse = value; }
        }

        public Action _OnClickBuy
        {
            get { return _onClickBuy; }
            set { _onClickBuy = value; }
        }
    }
}
