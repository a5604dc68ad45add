const test = require('node:test');
const assert = require('node:assert');
const { openPage } = require('./browser');

const fields = (page) => page.$$eval('#TextEditList1 input[type=text]', (inputs) =>
  inputs.filter((input) => !/addField$/.test(input.name)).map((input) => input.value));
const listed = async (page) => (await page.inputValue('#TextBox1')).trim().split(/\r?\n/);

test('TextEditList edits, deletes and adds rows in the browser and posts them as its items', async (t) => {
  const page = await openPage(t, '/demo/TextEditList/TextEditList.aspx');
  await Promise.all([page.waitForNavigation(), page.click('#Button1')]);
  assert.deepStrictEqual(await listed(page), ['Red (1)', 'Green (2)', 'Blue (3)']);

  const answers = [true, false];
  page.on('dialog', (dialog) => (answers.shift() ? dialog.accept() : dialog.dismiss()));
  await page.fill('#TextEditList1_0', 'Crimson');
  await page.click('#TextEditList1_delbtn_1');
  await page.click('#TextEditList1_delbtn_2');
  for (const color of ['Cyan', 'Pink']) {
    await page.fill('#TextEditList1_addField', color);
    await page.click('#TextEditList1_addbtn');
  }
  assert.deepStrictEqual(await fields(page), ['Crimson', 'Blue', 'Cyan', 'Pink']);
  assert.strictEqual(await page.inputValue('#TextEditList1_addField'), '');

  await Promise.all([page.waitForNavigation(), page.click('#Button1')]);
  assert.deepStrictEqual(await listed(page), ['Crimson (1)', 'Blue (3)', 'Cyan ()', 'Pink ()']);
  assert.deepStrictEqual(await fields(page), ['Crimson', 'Blue', 'Cyan', 'Pink']);
});

test('TextEditList keeps a row added after an added row was deleted', async (t) => {
  const page = await openPage(t, '/demo/TextEditList/TextEditList.aspx');
  page.on('dialog', (dialog) => dialog.accept());
  await page.fill('#TextEditList1_addField', 'Cyan');
  await page.click('#TextEditList1_addbtn');
  await page.click('#TextEditList1_delbtn_3');
  await page.fill('#TextEditList1_addField', 'Pink');
  await page.click('#TextEditList1_addbtn');
  await Promise.all([page.waitForNavigation(), page.click('#Button1')]);
  assert.deepStrictEqual(await listed(page), ['Red (1)', 'Green (2)', 'Blue (3)', 'Pink ()']);
});
