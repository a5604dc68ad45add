const test = require('node:test');
const assert = require('node:assert');
const { openPage } = require('./browser');

test('TextEditList posts its items back to the page', async (t) => {
  const page = await openPage(t, '/demo/TextEditList/TextEditList.aspx');
  await Promise.all([page.waitForNavigation(), page.click('#Button1')]);
  assert.deepStrictEqual((await page.inputValue('#TextBox1')).trim().split(/\r?\n/),
    ['Red (1)', 'Green (2)', 'Blue (3)']);
});
