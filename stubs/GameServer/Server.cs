// Stands in for the game's server (orders, gift codes) and WeChat's order API, on 127.0.0.1.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Xml;

namespace GameServer
{
    public class Order
    {
        public string Id;
        public string Kind;   // "alipay" 或 "weixin"
        public string ShopId;
        internal bool Paid;
    }

    public class Server
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, JsonElement> _giftCodes = new Dictionary<string, JsonElement>();
        private readonly ConcurrentDictionary<string, bool> _usedGiftCodes = new ConcurrentDictionary<string, bool>();

        public readonly ConcurrentDictionary<string, Order> Orders = new ConcurrentDictionary<string, Order>();

        public Server(int port)
        {
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            // 兑换码：{"码": [{"item_id": "商品id", "amount": 数量}]}
            string path = Path.Combine(AppContext.BaseDirectory, "gift_codes.json");
            if (File.Exists(path))
            {
                _giftCodes = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path));
            }
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Loop);
        }

        public void Stop()
        {
            _listener.Close();
        }

        // 订单变为已付的唯一途径（测试调用）
        public bool MarkPaid(string orderId)
        {
            if (orderId != null && Orders.TryGetValue(orderId, out Order order))
            {
                order.Paid = true;
                return true;
            }
            return false;
        }

        private async Task Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Handle(context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string tradeNo = request.QueryString["trade_no"];
            string reply;
            switch (request.Url.AbsolutePath)
            {
                case "/gather/use_common_gift_code":
                    reply = UseGiftCode(request.QueryString["id"]);
                    break;
                case "/gather/save_alipay_order":
                    reply = SaveOrder("alipay", tradeNo, request.QueryString["raw"]);
                    break;
                case "/gather/save_weixin_order":
                    reply = SaveOrder("weixin", tradeNo, request.QueryString["raw"]);
                    break;
                case "/gather/check_alipay_order":
                    reply = CheckOrder("alipay", tradeNo, "passback_params");
                    break;
                case "/gather/check_weixin_order":
                    reply = CheckOrder("weixin", tradeNo, "attach");
                    break;
                case "/pay/unifiedorder":
                    reply = UnifiedOrder(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd());
                    break;
                default:
                    context.Response.StatusCode = 404;
                    reply = "not found";
                    break;
            }
            Console.WriteLine("GameServer: " + request.Url.AbsolutePath + (tradeNo != null ? " trade_no=" + tradeNo : "") + " -> " + reply);
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private string UseGiftCode(string code)
        {
            if (string.IsNullOrEmpty(code) || !_giftCodes.TryGetValue(code, out JsonElement items))
            {
                return "{\"error\":\"invalid code\"}";
            }
            // 每个码只能兑换一次
            if (!_usedGiftCodes.TryAdd(code, true))
            {
                return "{\"error\":\"code already used\"}";
            }
            return "{\"items\":" + items.GetRawText() + "}";
        }

        private string SaveOrder(string kind, string tradeNo, string raw)
        {
            if (string.IsNullOrEmpty(tradeNo))
            {
                return "fail";
            }
            // 商品id：支付宝在订单信息的 passback_params 里，微信在下单 xml 的 attach 里
            string shopId = kind == "alipay"
                ? HttpUtility.ParseQueryString(raw ?? string.Empty)["passback_params"]
                : Regex.Match(raw ?? string.Empty, "<attach>(.*?)</attach>").Groups[1].Value;
            Orders.TryAdd(tradeNo, new Order { Id = tradeNo, Kind = kind, ShopId = shopId });
            return "success";
        }

        private string CheckOrder(string kind, string tradeNo, string shopKey)
        {
            Dictionary<string, string> answer = new Dictionary<string, string> { { "trade_no", tradeNo } };
            if (tradeNo != null && Orders.TryGetValue(tradeNo, out Order order) && order.Kind == kind && order.Paid)
            {
                answer["status"] = "success";
                answer[shopKey] = order.ShopId;
            }
            else
            {
                answer["status"] = "unpaid";
            }
            return JsonSerializer.Serialize(answer);
        }

        // 微信统一下单
        private string UnifiedOrder(string body)
        {
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            try
            {
                xml.LoadXml(body);
            }
            catch (XmlException)
            {
                return "<xml><return_code>FAIL</return_code><return_msg>XML_FORMAT_ERROR</return_msg></xml>";
            }
            // Unlike WeChat's unified order API, which also checks the signature and the other
            // required fields, this stub requires only out_trade_no. It always answers with a
            // fresh random prepay_id and omits the appid, mch_id and sign that WeChat returns.
            if (xml.SelectSingleNode("xml/out_trade_no") == null)
            {
                return "<xml><return_code>FAIL</return_code><return_msg>out_trade_no missing</return_msg></xml>";
            }
            return "<xml><return_code>SUCCESS</return_code><return_msg>OK</return_msg><result_code>SUCCESS</result_code>"
                + "<prepay_id>wx" + Guid.NewGuid().ToString("N") + "</prepay_id><nonce_str>" + Guid.NewGuid().ToString("N")
                + "</nonce_str><trade_type>APP</trade_type></xml>";
        }
    }
}
